/*
 * Defines the reveal-location booster, costing 3 gold, whose stock is the RevealLocation count in
 * GameStateController; the constructor sets its fixed id and name.
 */
using ParseModule;
using UnityEngine;

public class BoosterRevealPowerup : IBooster
{
    public BoosterRevealPowerup()
    {
        Init();
    }

    public int Id { get; set; }

    public string Name { get; set; }

    public int GoldCost { get { return 3; } }

    public void Init()
    {
        Id = 0;
        Name = "reveal booster";
    }

    public void Consume()
    {
        // One unit is deducted before the pickup location is revealed.
        GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.RevealLocation, -1);
        Pickups.Instance.RevealPickupLocation();
    }

    public void Buy(int amount = 1)
    {
        GameStateController.UpdateVirtualGoods(GameStateController.VirtualGoodType.RevealLocation, amount);
    }
}
