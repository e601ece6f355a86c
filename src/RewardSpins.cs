/*
 * A slot reward that adds spin tokens: every amount shares one name and one pair of materials, and
 * ProcessReward credits the tokens, tells listeners the new token count through a static event,
 * and shows a success popup with the counts before and after.
 */
using UnityEngine;


public class RewardSpins : ISlotItem {

	public delegate void SpinsUpdated(int spins);
	/// <summary>
	/// Static, so subscribers hear every RewardSpins credit; it is a separate event from the one
	/// TotemLever raises, so a listener on one does not receive the other.
	/// </summary>
	public static event SpinsUpdated SpinsUpdatedEvent;

	public RewardSpins(string name, int id, int probability, int quant) {
		Name = I2.Loc.ScriptLocalization.Get("RWRD_Spin");

		quantity = quant;
		SlotItemId = id;
		SequenceProbability = probability;
		rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_AddSpin");
		rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_AddSpin_Win");
	}

	public int SlotItemId { get; set; }
	public int SequenceProbability { get; set; }
	public string Name { get; set; }
	public int quantity { get; set; }
	public Material rewardMat { get; set; }
	public Material rewardGlow { get; set; }

	public void ProcessReward() {

		TotemRewardPacket info = new TotemRewardPacket();

		info.type = TotemRewardPacket.Type.Spin;
		info.from = ParseModule.GameStateController.GameState.SpinTokens;
		
		ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.SpinToken, quantity, null);

        if (SpinsUpdatedEvent != null)
        {
            // The event carries the total after the credit, not the amount added.
            SpinsUpdatedEvent.Invoke(ParseModule.GameStateController.GameState.SpinTokens);
        }

		info.to = ParseModule.GameStateController.GameState.SpinTokens;

		// Exactly one token selects the singular key.
		string tempMess = (quantity == 1 ? "BSTORE_SpinToken" : "BSTORE_SpinTokens" );
		string message = string.Format(I2.Loc.ScriptLocalization.Get(tempMess), quantity);

		GameObject EffectPrefab = Resources.Load<GameObject>("StoreSuccess/totem_spin");

		UserInterface.System.PopupMachine.Spawn (new PurchaseSuccessPopup(EffectPrefab, message, info), true);
	}
}
