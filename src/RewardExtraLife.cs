/*
 * A slot reward for lives: quantity 1 adds a single life and quantity 7 refills lives, each with
 * its own localized name, materials and popup text, and ProcessReward records the life count
 * before and after for the success popup.
 */
using UnityEngine;

public class RewardExtraLife : ISlotItem {



	public RewardExtraLife(string name, int id, int probability, int quant) {
		quantity = quant;
		SlotItemId = id;
		SequenceProbability = probability;

		// Only 1 and 7 are recognized; other values leave Name and both materials null.
		switch(quant) {
			case 1:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_OneLife");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_OneLife");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_OneLife_Win");
				break;
			case 7:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_Refill");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_RefillLives");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_RefillLives_Win");
				break;
		}
	}

    #region Properites

    public int SlotItemId { get; set; }
	public int SequenceProbability { get; set; }
	public string Name { get; set; }
	public int quantity { get; set; }
	public Material rewardMat { get; set; }
	public Material rewardGlow { get; set; }

	#endregion

	public void ProcessReward() {

		TotemRewardPacket info = new TotemRewardPacket();

		info.type = TotemRewardPacket.Type.Life;
		info.from = LifeTracker.Instance.Life;

		string message = string.Empty;
		
		// For any other quantity neither branch runs, so no life is granted, the message stays
		// empty and from equals to in the popup.
		if(quantity == 1) {
			Debug.Log("Adding one life.");
			LifeTracker.Instance.AddLife(quantity);
			message = I2.Loc.ScriptLocalization.Get("TOTEM_Life");
		}
		else if(quantity == 7) {
			Debug.Log("Refilling lives.");
			// Here 7 only marks the refill case; how many lives are added depends on RefillLives,
			// not on quantity.
			LifeTracker.Instance.RefillLives();
			message = I2.Loc.ScriptLocalization.Get("TOTEM_LifeRefill");
		}

		info.to = LifeTracker.Instance.Life;
		
		GameObject EffectPrefab = Resources.Load<GameObject>("StoreSuccess/totem_life");

		UserInterface.System.PopupMachine.Spawn (new PurchaseSuccessPopup(EffectPrefab, message, info), true);
	}

}
