/*
 * Shows a timed deal popup. Init picks the starter or panda panel and its price label, and stores
 * the product's expiry and the state to load later. Update then refreshes the countdown each
 * frame. When under eight hours remain, the timer turns red and the animator's Wobble flag is set.
 * A successful purchase, after an optional asset download popup, swaps the price text for a view
 * caption, and from then on the button loads the stored state and closes.
 */
using System;
using Parse;
using ParseModule;
using ParseModule.LocalData;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;
using UserInterface.System;
using I2.Loc;


public class QuickplayDealPopupControl : AnimatedPopupControl
{
    private Text _priceText;
    [SerializeField]
    private Text _priceTextPanda;
    [SerializeField]
    private Text _priceTextStarter;
    [SerializeField]
    private Text _timer;
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Null leaves the timer untouched, since Update returns early.
    /// </summary>
    private DateTime? _expirtation;
    /// <summary>
    /// Set once, so the colour and animation change run only on the first frame under eight hours.
    /// </summary>
    private bool _finalCountdown;
    private Product _product;
    private IState _exitState;
    /// <summary>
    /// OnPurchase clears this, and then ButtonPurchase loads _exitState instead of buying again.
    /// </summary>
    private bool purchaseOnClick = true;

    public GameObject starterPanel;
    public GameObject pandaPanel;

    public void Init(Product product, IState state, bool starter)
    {
        _priceText = starter? _priceTextStarter : _priceTextPanda;
        _priceText.text = product.GetPrice();
        var groupProduct = product as GroupedProduct;
        _expirtation = groupProduct.ExpirationDate;
        _product = product;
        _exitState = state;
        starterPanel.SetActive(starter);
        pandaPanel.SetActive(!starter);
    }

    private void Update()
    {
        if (_expirtation == null || _timer == null)
        {
            return;
        }
        _timer.text = DetermineTime();
    }

    string DetermineTime()
    {
        TimeSpan span = _expirtation.Value - DateTime.UtcNow;
        if (span.TotalSeconds < 0)
        {
            Close();
        }
        if (span.TotalHours < 8 && !_finalCountdown)
        {
            _timer.color = new Color(1, .275f,.4f, 1);
            if (_animator != null)
            {
                _animator.enabled = true;
                _animator.SetBool("Wobble", true);
            }
            _finalCountdown = true;
        }
        return FormatTime(span);
    }

    string FormatTime(TimeSpan span)
    {
        // Hours are total rather than within a day, so 30h 5m 9s shows as 30:05:09.
        return $"{((int)span.TotalHours).ToString("D2")}:{span.Minutes.ToString("D2")}:{span.Seconds.ToString("D2")}";
    }

    public void ButtonPurchase()
    {
        if(purchaseOnClick == false)
        {
            StateMachine.LoadNewState(_exitState);
            Close();
            return;
        }
        Store.Purchase(_product, (result, receipt) =>
        {
            if (result != PurchaseResult.Succeeded) return;
            // If assets must be downloaded and no download is running, OnPurchase runs as the
            // download popup's callback instead of at once.
            if (AssetLibrary.IsDownloadRequired() && !AssetDownloader.isDownloading)
            {
                var downloadPopup = new DownloadPopup(OnPurchase);
                PopupMachine.Spawn(downloadPopup, true);
            }
            else
            {
                OnPurchase();
            }
        });
    }

    public void ButtonClose()
    {
        Close();
    }

    public void OnPurchase()
    {
        _animator.gameObject.SetActive(false);
        _timer.gameObject.SetActive(false);
        _priceText.text = ScriptLocalization.Get("QPDEALPOPUP_View");
        purchaseOnClick = false;
    }
}
