using UnityEngine;
using UnityEngine.UI;
using UserInterface;

/// <summary>
/// The win popup: the stars, score and moves of the level just won, marked as a new best when the
/// score beats the previous one. Continue goes on to the map, exit leaves to it, retry plays the
/// level again.
/// </summary>
public class WinPopupControl : AnimatedPopupControl
{
    [SerializeField]
    private StarControl _stars;

    [SerializeField]
    private Text _scoreText;

    [SerializeField]
    private Text _movesText;

    [SerializeField]
    private GameObject _newBest;

    public override void BeginPopup()
    {
        base.BeginPopup();
        WinPopup popup = GetPopup<WinPopup>();
        if (popup == null)
            return;
        CompletionData completion = popup.CompletionData;
        _scoreText.text = Mathf.RoundToInt(completion.score).ToString();
        _movesText.text = completion.moves.ToString();
        _newBest.SetActive(!popup.LevelData.isFreeplay && completion.score > popup.PreviousScore);
        _stars.Display(0);
    }

    /// <summary>
    /// The stars pop in once the popup is open.
    /// </summary>
    public override void BeginPostAnimation()
    {
        base.BeginPostAnimation();
        WinPopup popup = GetPopup<WinPopup>();
        if (popup != null)
            _stars.Display(popup.CompletionData.stars);
    }

    public void Continue()
    {
        if (IsAnimating)
            return;
        WinPopup popup = GetPopup<WinPopup>();
        if (popup != null)
            popup.MapReturn();
        Close();
    }

    public void Exit()
    {
        if (IsAnimating)
            return;
        WinPopup popup = GetPopup<WinPopup>();
        if (popup != null)
            popup.MapExit();
        Close();
    }

    public void Retry()
    {
        if (IsAnimating)
            return;
        WinPopup popup = GetPopup<WinPopup>();
        if (popup != null)
            popup.RestartLevel();
        Close();
    }

    public override void Escape()
    {
        Exit();
    }
}
