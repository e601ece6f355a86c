/*
 * Offers one product from ProductList while it is listed and not consumed. Random spawns wait
 * MINIMUM_FREQUENCY, one hour, after the last view. A planned spawn is allowed only on the first
 * check ever recorded in PlayerPrefs.
 */
using System;
using UnityEngine;

class StarterOffer : Offer
{
    const string PRODUCT_ID = "foresthome.fiat.qpackChint7";

    public StarterOffer() : base()
    {
    }
    public override OfferType Type
    {
        get
        {
            return OfferType.Starter;
        }
    }

    public override bool ShouldRandomSpawn()
    {
        // Before the first SetLastView the time check is skipped. A view 40 minutes ago returns
        // false, and one 61 minutes ago falls through to CanSpawn.
        TimeSpan? timeSinceLastView = _lastShowTime.HasValue ? DateTime.UtcNow - _lastShowTime : null;

        if (_lastShowTime.HasValue && timeSinceLastView < MINIMUM_FREQUENCY)
            return false;
        return CanSpawn();
    }

    public override bool CanSpawn()
    {
        if (!ProductList.AllProducts.ContainsKey(PRODUCT_ID))
            return false;

        if (ProductList.AllProducts[PRODUCT_ID].IsConsumed())
            return false;

        return true;
    }

    public override bool CanSpawnPlanned()
    {
        if (!CanSpawn())
            return false;

        if (FirstPuzzleSpawn)
        {
            SpawnedFirstBefore = 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// SpawnedFirstBefore is -1 before it is read, 0 while the first spawn is pending and 1
    /// afterwards. The first read copies the PlayerPrefs flag and writes it as 1 at once, so later
    /// launches read 1.
    /// </summary>
    private static bool FirstPuzzleSpawn
    {
        get
        {
            if (SpawnedFirstBefore < 0)
            {
                if (PlayerPrefs.GetInt("SpawnedSpecial") == 0)
                {
                    SpawnedFirstBefore = 0;
                    PlayerPrefs.SetInt("SpawnedSpecial", 1);
                }
                else
                {
                    SpawnedFirstBefore = 1;
                }
            }
            return SpawnedFirstBefore == 0;
        }
    }

    static int SpawnedFirstBefore = -1;

    public override UserInterface.System.Popup GetPopup()
    {
        return new QuickplayDealPopup(ProductList.AllProducts[PRODUCT_ID], new QuickplayState(), true);
    }
}
