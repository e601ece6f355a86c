/*
 * A slot reward that grants 1, 3 or 6 hints: the constructor picks a localized name and materials
 * for the amount, and ProcessReward adds the hints through the game state controller, records the
 * hint count before and after, and spawns a success popup.
 */
using UnityEngine;


public class RewardHint : ISlotItem {

	public RewardHint(string name, int id, int probability, int quant) {
		quantity = quant;
		SlotItemId = id;
		SequenceProbability = probability;

		// Quantities other than 1, 3 and 6 leave Name and both materials null.
		switch(quant) {
			case 1:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_Hint");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_OneHint");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_OneHint_Win");
				break;
			case 3:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_ThreeHint");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add3Hints");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add3Hints_Win");
				break;
			case 6:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_SixHint");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add6Hints");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add6Hints_Win");
				break;
		}
	}

	public int SlotItemId { get; set; }
	public int SequenceProbability { get; set; }
	public string Name { get; set; }
	public int quantity { get; set; }
	public Material rewardMat { get; set; }
	public Material rewardGlow { get; set; }

	public void ProcessReward() {

		TotemRewardPacket info = new TotemRewardPacket();

		info.type = TotemRewardPacket.Type.Hint;
		info.from = ParseModule.GameStateController.GameState.Hints;
		
		Debug.Log("Totem spin win! Reward " + quantity + "hints.");
		// info.to is read right after this call, so it holds the hint count the game state has
		// once the update returns.
		ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.Hint, quantity, null);

		info.to = ParseModule.GameStateController.GameState.Hints;

		// The singular key is used only for exactly one hint; the chosen text is then formatted
		// with quantity as its argument, so 3 picks BSTORE_Hints.
		string tempMess = (quantity == 1 ? "BSTORE_Hint" : "BSTORE_Hints" );
		string message = string.Format(I2.Loc.ScriptLocalization.Get(tempMess), quantity);

		GameObject EffectPrefab = Resources.Load<GameObject>("StoreSuccess/totem_hint");

		UserInterface.System.PopupMachine.Spawn (new PurchaseSuccessPopup(EffectPrefab, message, info), true);
	}
}
