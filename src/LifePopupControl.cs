using ParseModule;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class LifePopupControl : AnimatedPopupControl
{
    /// <summary>
    /// The life refill cost
    /// </summary>
    const int _REFILL_COST = 12;

    /// <summary>
    /// Buy life and ask friend's life buttons
    /// </summary>
    [SerializeField, Header("Buttons")] GameObject _fillLife, _askFriends;

    /// <summary>
    /// Texts: Inner/Counter
    /// </summary>
    [SerializeField, Header("Text")] Text _innerText;
    [SerializeField] GameObject _counterText;

    /// <summary>
    /// Stored buy and full texts
    /// </summary>
    string _buyText, _fullText;

    /// <summary>
    /// If the popup is to act as a purchase flow. This flow checks if the user can afford
    /// the action. If they can't, it redirects to the iap menu.
    /// </summary>
    private bool IsPurchaseFlow
    {
        get
        {
            // A missing LifePopup is treated as the normal flow rather than an error.
            LifePopup popup = GetPopup<LifePopup>();

            if (popup == null)
                return false;

            return popup.IsPurchaseFlow;
        }
    }

    public void FillLife()
    {
        // Confirmation comes first; this popup closes only after the player confirms, and then the
        // refill purchase starts.
        PopupMachine.Spawn(new LifePurchasePopup(delegate
            {
                Close();

                Store.Purchase(ProductList.RefillLives, null);
            }), true);
    }

    public void AskFriends()
    {
        // Without a social login there are no friends to ask, so the connect prompt shows instead.
        if (SocialModule.SocialNetwork.Service.IsLoggedIn == false)
        {
            PopupMachine.Spawn(new ConnectHelpPopup("CONH_SendLives"), true);
        }
        else
        {
            PopupMachine.Spawn(new RequestLivesPopup(), true);
        }
    }

    /// <summary>
    /// Shows the fill life / redirect to friend buttons
    /// </summary>
    private void ShowButtons(bool show)
    {
        _fillLife.SetActive(show);
        _askFriends.SetActive(show);
        _counterText.SetActive(show);

        // Full lives hide every action and show the full message.
        _innerText.text = show ? _buyText : _fullText;
    }

    /// <summary>
    /// Stores the initial texts and set the initial UI
    /// </summary>
    void Start()
    {
        // Looked up once at start, so a language change while the popup is open does not update
        // these texts.
        _buyText = I2.Loc.ScriptLocalization.Get("BUYL_Msg");
        _fullText = I2.Loc.ScriptLocalization.Get("BUYL_Full");

        ShowButtons(LifeTracker.Instance.Life < LifeTracker.MaxLives);
        // Subscribed in Start and removed in OnDestroy so a destroyed popup receives no life
        // updates.
        LifeTracker.LifeUpdatedEvent += LifeUpdated;
    }

    void OnDestroy()
    {
        LifeTracker.LifeUpdatedEvent -= LifeUpdated;
    }

    void LifeUpdated(int newLife, System.TimeSpan newTime)
    {
        // Fires on every life change, so buttons appear once a life is lost.
        ShowButtons(newLife < LifeTracker.MaxLives);
    }
}
