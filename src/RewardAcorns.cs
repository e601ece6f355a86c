/*
 * A slot reward that grants acorns: the constructor stores the id, probability and amount and
 * picks a localized name plus a normal and a win material for that amount, and ProcessReward adds
 * the amount to the wallet currency and shows a success popup with the balance before and after.
 * Only amounts 1, 3, 5, 10, 20 and 50 get a name and materials.
 */
using UnityEngine;

public class RewardAcorns : ISlotItem {

	public RewardAcorns(string name, int id, int probability, int quant) {
		quantity = quant;
		SlotItemId = id;
		SequenceProbability = probability;
	
		// Any other quantity matches no case, so Name, rewardMat and rewardGlow stay null while
		// quantity still holds the value.
		switch (quant) {
			case 1:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_OneAcorn");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add1Acorns");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add1Acorns_win");
				break;
			case 3:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_ThreeAcorn");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add3Acorns");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add3Acorns_win");
				break;
			case 5:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_FiveAcorn");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add5Acorns");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add5Acorns_win");
				break;
			case 10:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_TenAcorn");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add10Acorns");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add10Acorns_win");
				break;
			case 20:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_TwentyAcorn");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add20Acorns");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add20Acorns_win");
				break;
			case 50:
				Name = I2.Loc.ScriptLocalization.Get("RWRD_FiftyAcorn");
				rewardMat = ParseModule.AssetLibrary.Load<Material>("Totem_Add50Acorns");
				rewardGlow = ParseModule.AssetLibrary.Load<Material>("Totem_Add50Acorns_win");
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

		// The achievement trigger receives the amount before the wallet is changed.
		AchievementTriggers.UnlockAcresOfAcorns(quantity);

		TotemRewardPacket info = new TotemRewardPacket();

		// from and to bracket the credit so the popup can show the change; with 12 acorns and
		// quantity 5, from is 12 and to is 17.
		info.from = ParseModule.WalletController.Wallet.Currency;
		info.type = TotemRewardPacket.Type.Gold;

		
		Debug.Log("Totem win! Rewarding " + quantity + " acorns to wallet.");
		ParseModule.WalletController.Wallet.Currency += quantity;
		
		info.to = ParseModule.WalletController.Wallet.Currency;

		string message =  quantity + " " + I2.Loc.ScriptLocalization.Get("GLOBAL_Acorns");

		GameObject EffectPrefab = Resources.Load<GameObject>("StoreSuccess/totem_acorn");

		UserInterface.System.PopupMachine.Spawn (new PurchaseSuccessPopup(EffectPrefab, message, info), true);
	}
}
