/*
 * Buys a product with the in-game virtual currency held in Bank. Purchase checks that the product
 * has a virtual price, debits that price, and on success records the receipt in the wallet. When
 * the balance is short it opens the gold store and reports failure to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UserInterface;
using UserInterface.Store;
using UserInterface.System;

namespace Purchasing
{
    public class VirtualTransaction : Transaction
    {
        public Product _product;
        public VirtualTransaction(Product product)
        {
            _product = product;
        }

        public override Product Product
        {
            get { return _product; }
        }
        protected override void RecordPurchase(Receipt receipt)
        {
            ParseModule.WalletController.AddVirtualReceipt(FileIO.Serialize(receipt));
        }
        public override void Purchase(Action<PurchaseResult, Receipt> callback)
        {
            
            // A product without a virtual price opens the gold store and then throws, so the
            // callback is never invoked on this path.
            if (!_product.IsPurchasable(Currency.Virtual))
            {
                FailurePopup();
                throw new Exception(
                    string.Format("Currency Mismatch: {0} does not contain a virtual price", _product.GetProductName()));
            }
            var receipt = new Receipt(_product.id, _product.GetPrice(Currency.Virtual), Currency.Virtual, String.Empty, String.Empty);

            // DebitBalance reports whether the debit happened; the receipt is recorded only when
            // it returns true.
            if (Bank.DebitBalance(_product.Price(Currency.Virtual)))
            {
                SuccessPopup();
                RecordPurchase(receipt);

                callback(PurchaseResult.Succeeded, receipt);
                AnalyticsEventHandler.virtualPurchase.FireEvent(_product.id);
            }
            else
            {
                FailurePopup();
                receipt.error = "Didn't have enough Acorns";
                AnalyticsEventHandler.purchaseFailed.FireEvent(_product.id, "Didn't have enough Acorns");
                callback(PurchaseResult.Failed, receipt);
            }
        }

        public void SuccessPopup()
        {
            var image = Product.SuccessPopupImage();
            if (image != null)
                PopupMachine.Spawn(new PurchaseSuccessPopup(image, Product.GetProductName()));
        }

        public void FailurePopup()
        {
            // Failure here opens the gold store rather than a text popup.
            StorePopup.SpawnGoldStore();
        }
    }
}
