/*
 * Defines the hint booster, costing 6 gold, whose purchases and uses change the hint count held by
 * GameStateController; the constructor sets its fixed id and name.
 */
using ParseModule;
using UnityEngine;

/// <summary>
/// Encapsulates the blueprint of individual booster objects
/// </summary>
public class BoosterHints : IBooster
{
    public BoosterHints()
    {
        Init();
    }

    public int Id { get; set; }

    public string Name { get; set; }

    public int GoldCost { get { return 6; } }

    public void Init()
    {
        Id = 2;
        Name = "hint";
    }

    public void Consume()
    {
        // Using a hint takes one from the stock before showing it.
        GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Hint, -1);
        HintVendor.ShowHint();
    }

    public void Buy(int amount = 1)
    {
        GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.Hint, amount);
    }
}
