/*
 * Opens the gold store from the splash screen and buys through the first product tile twice. The
 * first purchase is left unapproved and must leave the acorn balance unchanged after 30 frames.
 * ApproveNextPurchase then lets the second one through, which must raise the balance and leave
 * exactly one fiat receipt, so the unpaid attempt recorded none.
 */
using System.Linq;
using ParseModule;
using UnityEngine;
using UnityEngine.Purchasing;
using UserInterface.ProductSlide;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The gold store: a purchase through a store tile goes to the billing stand-in, which answers unpaid.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void An_unpaid_acorn_purchase_grants_nothing_and_a_paid_one_grants_its_acorns()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                UserInterface.Store.StorePopup.SpawnGoldStore();
                // Tiles appear only after the popup is spawned, so the test waits for them and
                // then for 30 more frames before using one.
                GameHost.RunUntil(() => Object.FindObjectsOfType<ProductSlideControl>().Length > 0, "the store tiles");
                Engine.Run(30);
                ProductSlideControl tile = Object.FindObjectsOfType<ProductSlideControl>().First();
                int acorns = WalletController.Currency;

                tile.PurchaseProduct();
                Engine.Run(30);
                Assert.Equal(acorns, WalletController.Currency);

                UnityPurchasing.ApproveNextPurchase();
                tile.PurchaseProduct();
                GameHost.RunUntil(() => WalletController.Currency > acorns, "the acorns granted");
                Assert.Single(WalletController.Wallet.FiatReceipts);
            });
        }
    }
}
