/*
 * Routes booster purchases and uses to the booster itself, then broadcasts the local user's
 * current reveal and hint counts to listeners.
 */
using UnityEngine;

public static class Boosters
{
    public delegate void BoosterUpdate(int reveals, int hints);
    public static event BoosterUpdate BoosterUpdateEvent;

    /// <summary>
    /// Always returns true.
    /// </summary>
    public static bool BuyBooster(IBooster booster, int quantity)
    {
        booster.Buy(quantity);
		UpdateText();
        return true;
	}

		

    public static void ConsumeBooster(IBooster booster)
    {
        booster.Consume();
        UpdateText();
    }
    private static void UpdateText()
    {
        if (BoosterUpdateEvent != null)
        {
            BoosterUpdateEvent(
                ParseModule.UserController.LocalUser.GameState.RevealLocationBooster,
                ParseModule.UserController.LocalUser.GameState.Hints
            );
        }
    }
}
