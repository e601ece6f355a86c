using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

/// <summary>
/// The pages of one quickplay pack: its levels page by page, then the purchase page of the first
/// locked sub-pack, or a coming-soon page once every sub-pack is open. Swiping turns the page; the
/// page turned away stays on the transition page until the swipe animation ends.
/// </summary>
public class QuickplayPackControl : UiControl
{
    [SerializeField]
    private QuickplayPackPage _page;

    [SerializeField]
    private QuickplayPackPage _transitionPage;

    [SerializeField]
    private Animator _swipeAnimator;

    [SerializeField]
    private GameObject _previousArrow;

    [SerializeField]
    private GameObject _nextArrow;

    [SerializeField]
    private Text _packName;

    private int _packIndex;
    private int _pageIndex;
    private int _pageCount;

    /// <summary>
    /// Shows the pack on the given page, clamped to its pages.
    /// </summary>
    public void Init(int packIndex, int pageIndex)
    {
        _packIndex = packIndex;
        _pageCount = CountPages(packIndex);
        _pageIndex = Mathf.Clamp(pageIndex, 0, _pageCount - 1);

        QuickplayPackSwipeMachine swipeMachine = _swipeAnimator.GetBehaviour<QuickplayPackSwipeMachine>();
        if (swipeMachine != null)
        {
            swipeMachine.SetControl(this);
        }

        _packName.text = QuickplayMediator.GetPackName(packIndex);
        _transitionPage.gameObject.SetActive(false);
        _page.SetPage(_packIndex, _pageIndex);
        UpdateArrows();
    }

    /// <summary>
    /// A leftward swipe turns to the next page.
    /// </summary>
    public void SwipeLeft()
    {
        TurnTo(_pageIndex + 1, "SwipeLeft");
    }

    /// <summary>
    /// A rightward swipe turns back to the previous page.
    /// </summary>
    public void SwipeRight()
    {
        TurnTo(_pageIndex - 1, "SwipeRight");
    }

    public void TransitionEnded()
    {
        _transitionPage.gameObject.SetActive(false);
    }

    public void BackToPacks()
    {
        StateMachine.LoadNewState(new QuickplayState());
    }

    private void TurnTo(int pageIndex, string swipeTrigger)
    {
        if (pageIndex < 0 || pageIndex >= _pageCount)
        {
            return;
        }

        _transitionPage.gameObject.SetActive(true);
        _transitionPage.SetPage(_packIndex, _pageIndex);

        _pageIndex = pageIndex;
        _page.SetPage(_packIndex, _pageIndex);
        _swipeAnimator.SetTrigger(swipeTrigger);
        UpdateArrows();
    }

    private void UpdateArrows()
    {
        _previousArrow.SetActive(_pageIndex > 0);
        _nextArrow.SetActive(_pageIndex < _pageCount - 1);
    }

    /// <summary>
    /// Pages of the open sub-packs, each starting on a fresh page, plus one last page: the purchase
    /// page of the first locked sub-pack, or the coming-soon page.
    /// </summary>
    private int CountPages(int packIndex)
    {
        int pages = 0;
        int subpackAmount = QuickplayMediator.GetAvailableSubPacks(packIndex);

        for (int i = 0; i < subpackAmount; i++)
        {
            if (i > 0 && !QuickplayMediator.PackUnlocked(packIndex, i))
            {
                break;
            }

            pages += Mathf.CeilToInt((float)QuickplayMediator.GetPackSize(packIndex, i) / _page.PageAmount);
        }

        return pages + 1;
    }
}
