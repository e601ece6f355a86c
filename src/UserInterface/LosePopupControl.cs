/*
 * Shows the level-loss choices: return to the map, buy moves with virtual currency, watch a video
 * for one extra move, or retry. Returning plays a life-loss animation in a coroutine, and while it
 * runs the flag makes the other actions, Close and Escape ignore input. After the wait the popup
 * tells LosePopup to go to the map and closes. WatchAd does not check the flag.
 */
using I2.Loc;
using Purchasing;
using System.Collections;
using UnityEngine;
using UserInterface.Store;
using UserInterface.System;
using ParseModule;

namespace UserInterface {
  public class LosePopupControl : AnimatedPopupControl {
    [SerializeField]
    LifeLossFall _lifeFall;

    /// <summary>
    /// True while the life-loss animation plays; ReturnToMap, BuyMoves, OpenGoldStore, Close,
    /// Retry and Escape do nothing during that time.
    /// </summary>
    bool _isLifeFalling;

    public void ReturnToMap() {
      if (_isLifeFalling)
      { return; }

      if (IsAnimating)
      { return; }

      AudioPool.Instance.PlaySound(Audio.GetClip("loseLife"));

      // Close runs in the callback after the flag is cleared; called earlier, the overridden Close
      // would ignore it.
      base.StartCoroutine(ConfirmQuitCoroutine(() => {
        LosePopup popup = GetPopup<LosePopup>();
        if (popup != null)
        { popup.MapReturn(); }
        Close();
      }));
    }

    IEnumerator ConfirmQuitCoroutine(global::System.Action callback) {
      _isLifeFalling = true;
      _lifeFall.StartLerp();
      yield return new WaitForSeconds(_lifeFall.WaitTime);
      _isLifeFalling = false;

      if (callback != null)
      { callback(); }
    }

    public void BuyMoves() {
      if (_isLifeFalling)
      { return; }

      if (IsAnimating)
      { return; }

      Product moreMoves = ProductList.MoreMoves;
      if (moreMoves == null) {
        Debug.LogError("More Moves product is null");
        return;
      }

      // With enough currency the purchase runs and the popup closes only on success; otherwise the
      // gold store opens and this popup stays.
      if (WalletController.Currency >= moreMoves.Price(Currency.Virtual))
      { Purchasing.Store.Purchase(moreMoves, (result, receipt) => {
        if (result == PurchaseResult.Succeeded)
        { Close(); }
      }); }
      else { OpenGoldStore(); }
    }

    public void WatchAd() {
      if (Ads.AdVendor.Video.IsAvailable(true)) {
        Ads.AdVendor.Video.Launch(result => {
          // Only a finished ad grants the move, and only while a puzzle instance still exists.
          if (result == Ads.AdResult.Finished && Puzzle.Instance) {
            Puzzle.Instance.AddMovesContinue(1);
            AnalyticsEventHandler.addPass.FireEvent("Add Extra Move");
            Close();
          }
        });
      } else {
        PopupMachine.Spawn(
            new GenericTextPopup(
                ScriptLocalization.Get("GSTORE_Fail"),
                ScriptLocalization.Get("ADFAIL_None"),
                ScriptLocalization.Get("GSTORE_Okay")), true);
      }
    }

    public void OpenGoldStore() {
      if (_isLifeFalling)
      { return; }

      StorePopup.SpawnGoldStore();
    }

    public override void Close() {
      if (_isLifeFalling)
      { return; }
 
      base.Close();
    }

    public void Retry() {
      if (_isLifeFalling)
      { return; }

      if (IsAnimating) return;
      LosePopup popup = GetPopup<LosePopup>();
      if (popup != null) popup.RestartLevel();
      Close();
    }

    public override void Escape() {
      if (_isLifeFalling)
      { return; }

      // The back action costs the same life-loss sequence as the map button.
      ReturnToMap();
    }
  }
}
