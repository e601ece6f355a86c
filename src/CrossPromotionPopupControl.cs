/*
 * When the popup begins, instantiates its promotion prefab under _spawnParent and hands the copy a
 * callback that closes this popup. If any piece is missing, the popup closes at once.
 */
using UnityEngine;
using UserInterface.System;

public class CrossPromotionPopupControl
    : PopupControl
{
    [SerializeField]
    private Transform _spawnParent;

    public override void BeginPopup()
    {
        base.BeginPopup();
        SpawnPromotion();
    }

    private void SpawnPromotion()
    {
        var popup = GetPopup<CrossPromotionPopup>();
        if (popup == null)
        {
            Close();
            return;
        }

        var promotionObject = popup.GetPromotion();
        if (promotionObject == null)
        {
            Close();
            return;
        }

        var spawnedPromotion = Instantiate(promotionObject);
        if (spawnedPromotion == null)
        {
            Close();
            return;
        }

        // Passing false keeps the copy's local position, rotation and scale relative to the new
        // parent.
        spawnedPromotion.transform.SetParent(_spawnParent, false);
        var promotion = spawnedPromotion.GetComponent<CrossPromotionSpawn>();
        if (promotion == null)
        {
            // The unusable copy is destroyed before the popup closes.
            Destroy(spawnedPromotion);
            Close();
            return;
        }
        // The spawned promotion decides when to close the popup.
        promotion.Init(CloseCallback);
    }

    private void CloseCallback()
    {
        Close();
    }
}
