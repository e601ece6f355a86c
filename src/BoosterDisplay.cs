/*
 * Shows the local user's hint and reveal booster counts in UI text, filling them once at Start and
 * then refreshing whenever Boosters raises BoosterUpdateEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterDisplay : MonoBehaviour
{
    [SerializeField] public Text _hintText;
    [SerializeField] public Text _movesText;
    [SerializeField] public Text _revealText;

    void Start()
    {
        UpdateBoosters(ParseModule.UserController.LocalUser.GameState.RevealLocationBooster,
            ParseModule.UserController.LocalUser.GameState.Hints);
        Boosters.BoosterUpdateEvent += UpdateBoosters;
    }

    /// <summary>
    /// Unsubscribes so the static event stops calling into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        Boosters.BoosterUpdateEvent -= UpdateBoosters;
    }

    void UpdateBoosters(int reveals, int hints)
    {
        if (_hintText) _hintText.text = hints.ToString();
        if (_revealText) _revealText.text = reveals.ToString();
    }
}
