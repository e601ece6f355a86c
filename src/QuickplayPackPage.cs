/*
 * Lays out one page of a quickplay pack. SetPage walks the pack's subpacks in order to find the
 * one this page falls in. It then shows that subpack's level icons, a purchase panel for the first
 * locked subpack it meets, or a coming-soon panel once the subpacks run out. PurchaseSubpack
 * reuses the stored pack, subpack and page indices to buy and reload.
 */
using UnityEngine;
using UnityEngine.UI;
using Purchasing;

public class QuickplayPackPage : MonoBehaviour
{
    [SerializeField]
    private QuickplayPackLevel[] _levelIcons;
    [SerializeField]
    private GameObject _levelContainer;
    [SerializeField]
    private GameObject _purchaceContainer;
    [SerializeField]
    private GameObject _comingSoonContainer;
    [SerializeField]
    private Text _purchaseName;
    [SerializeField]
    private Text _purchaseDescription;
    [SerializeField]
    private Text _purchaseButtonText;
    [SerializeField]
    private Image _purchaseIcon;
    [SerializeField]
    private Text _gridSize;


    private int _packIndex;
    private int _pageIndex;
    private int _subpackIndex;

    public int PageAmount {
        get {
            // This counts icons per page, not pages; SetPage uses it as the page size.
            return _levelIcons.Length;
        }
    }

    public void SetPage(int packIndex, int pageIndex)
    {
        _packIndex = packIndex;
        _pageIndex = pageIndex;

        int subpackAmount = QuickplayMediator.GetAvailableSubPacks(packIndex);
        // This is the page's first level across the whole pack, rebased into each subpack in turn
        // below.
        int levelIndex = pageIndex * PageAmount;

        for (int i = 0; i < subpackAmount; i++)
        {
            //check to see if this subpack needs purchased
            if(i > 0 && !QuickplayMediator.PackUnlocked(packIndex, i))
            {
                SetPurchase(packIndex, i);
                return;
            }

            int levelAmount = QuickplayMediator.GetPackSize(packIndex, i);

            if(levelIndex < levelAmount)
            {
                SetLevels(packIndex, i, levelIndex);
                return;
            }

            // Each subpack fills whole pages, so its size is rounded up to a page multiple: with 9
            // icons, a 20-level subpack uses 3 pages, so page 3 (level 27) loses 27 and starts
            // subpack 1 at level 0.
            int pageSubpackCount = Mathf.CeilToInt(( float )levelAmount / PageAmount);
            levelIndex -= pageSubpackCount * PageAmount;
        }

        // Reached when there are no subpacks or the page lies past the last one.
        SetComingSoon();
    }

    private void SetLevels(int packIndex, int subPackIndex, int startIndex)
    {
        _packIndex = packIndex;
        _subpackIndex = subPackIndex;

        int addedIndexCount = 0;
        // Earlier subpack sizes are summed so icon numbers run on across subpacks instead of
        // restarting at 1.
        for(int i=0; i<subPackIndex; i++)
        {
            addedIndexCount += QuickplayMediator.GetPackSize(packIndex, i);
        }

        ShowLevels(true);
        _comingSoonContainer.SetActive(false);

        int levelAmount = QuickplayMediator.GetPackSize(packIndex, subPackIndex);

        for (int i = 0; i < _levelIcons.Length; i++)
        {
            int packLevelIndex = i + startIndex;
            // On a subpack's last, partly filled page the trailing icons are hidden.
            bool showLevelIcon = packLevelIndex < levelAmount;
            _levelIcons[i].gameObject.SetActive(showLevelIcon);

            if(showLevelIcon)
                _levelIcons[i].UpdateData(packLevelIndex, packIndex, subPackIndex, packLevelIndex + addedIndexCount);
        }

        _gridSize.text = QuickplayMediator.GetLevelSize(packIndex, subPackIndex, startIndex);
        _gridSize.gameObject.SetActive(!string.IsNullOrEmpty(_gridSize.text));
    }

    private void SetPurchase(int packIndex, int subPackIndex)
    {
        _packIndex = packIndex;
        _subpackIndex = subPackIndex;

        ShowLevels(false);
        _comingSoonContainer.SetActive(false);
        _purchaseIcon.sprite = QuickplayMediator.GetPackIcon(packIndex);

        SetPurchaseText(packIndex);

        _purchaseButtonText.text = QuickplayMediator.GetPackCost(packIndex, subPackIndex);
        _gridSize.gameObject.SetActive(false);
    }

    private void SetComingSoon()
    {
        _levelContainer.SetActive(false);
        _purchaceContainer.SetActive(false);
        _comingSoonContainer.SetActive(true);
        _gridSize.gameObject.SetActive(false);
    }

    private void SetPurchaseText(int packIndex)
    {
        _purchaseName.text = I2.Loc.ScriptLocalization.Get("QPPACK_Booster");

        string subpackDesc = QuickplayMediator.GetPackDescription(packIndex, _subpackIndex);
        string translation = I2.Loc.ScriptLocalization.Get(subpackDesc);

        // If localization yields nothing, the raw description string is shown.
        if (!string.IsNullOrEmpty(translation))
            _purchaseDescription.text = translation;
        else
            _purchaseDescription.text = subpackDesc;
    }

    private void ShowLevels(bool show=true)
    {
        _levelContainer.SetActive(show);
        _purchaceContainer.SetActive(!show);
    }

    public void PurchaseSubpack()
    {
        // The callback reads the fields when it runs, so they must still describe the shown page
        // when the purchase completes.
        QuickplayMediator.Purchase(_packIndex, _subpackIndex, ( PurchaseResult result ) => {
            // Only a successful purchase reloads the page; other results leave the page unchanged.
            if(result != PurchaseResult.Succeeded)
                return;

            // Downloaded files reload the page at once; otherwise a required download defers the
            // reload to the popup's callback, and if neither holds nothing happens.
            if(QuickplayMediator.PackFilesDownloaded(_packIndex, _subpackIndex))
                UserInterface.System.StateMachine.LoadNewState(new QuickplayPackState(_packIndex, _pageIndex));
            else if(ParseModule.AssetLibrary.IsDownloadRequired())
                UserInterface.System.PopupMachine.Spawn(new DownloadPopup( () => {
                    UserInterface.System.StateMachine.LoadNewState(new QuickplayPackState(_packIndex, _pageIndex));
                }), false);
            });
    }
}
