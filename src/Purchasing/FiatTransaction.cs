/*
 * Buys a product with real money through Biller. Purchase builds a Fiat receipt from the product's
 * store ID and price and waits for Biller's asynchronous result. On success it records the receipt
 * in the wallet and shows a popup; on failure it logs the receipt to support and shows a failure
 * popup. On success the store's receipt string is also parsed as JSON with json and signature
 * fields, and the result goes to purchase analytics. The caller's callback runs for every result
 * after that handling.
 */
using System;
using Ads;
using I2.Loc;
using ParseModule;
using UnityEngine;
using UserInterface;
using UserInterface.System;
using UnityEngine.EventSystems;

namespace Purchasing
{
    public class FiatTransaction : Transaction
    {
        public readonly Product _product;
        public FiatTransaction(Product product)
        {
            _product = product;
        }

        public override Product Product
        {
            get { return _product; }
        }
        protected override void RecordPurchase(Receipt receipt)
        {
            // The wallet copy is serialized with an empty store receipt, even though Purchase
            // filled it from Biller just before.
            receipt.storeReciept = string.Empty;

            WalletController.AddFiatReceipt(FileIO.Serialize(receipt));
        }
        public override void Purchase(Action<PurchaseResult, Receipt> callback)
        {
            var receipt = new Receipt(_product.storeId, _product.GetPrice(), Currency.Fiat, String.Empty, String.Empty);

            Biller.Purchase(_product.storeId,
                delegate(PurchaseResult result, string rec, string error)
                {
                    switch (result)
                    {
                        case PurchaseResult.Succeeded:
                            receipt.storeReciept = rec;
                            RecordPurchase(receipt);
                            SuccessPopup();

							string jsonReceipt = string.Empty;
							string signature = string.Empty;
							UnibillReceipt fullReceipt;
							bool correctFormat = ParseGoogleReceipt(rec, out fullReceipt);
							// When parsing fails, fullReceipt is a default struct, so jsonReceipt
							// and signature become null; correctFormat is only logged.
							jsonReceipt =  fullReceipt.json;
							signature = fullReceipt.signature;

							Debug.Log("correctFormat: " + correctFormat + " receipt: " + jsonReceipt + " signature: " + signature);
                            AnalyticsEventHandler.OnPurchase(Biller.GetCurrencyCode(), 0, _product.GetType().ToString(), _product.GetProductName(), string.Empty, jsonReceipt, signature);
						

                            break;
                        case PurchaseResult.Failed:
                            receipt.error = error;

                            SupportController.RecordFailedPurchase(FileIO.Serialize(receipt), null);
                            FailurePopup();

                            AnalyticsEventHandler.purchaseFailed.FireEvent(_product.id, error);
						
                            break;
                    }

                    // Runs for every result, including values such as Cancelled that match neither
                    // case and so show no popup and record nothing.
                    callback(result, receipt);
                });
        }

        private struct UnibillReceipt
        {
            public string json;
            public string developerPayload;
            public string signature;
        }

        private bool ParseGoogleReceipt(string receipt, out UnibillReceipt receiptObj)
        {
            try
            {
                // Any exception from deserializing, such as a receipt string that is not JSON, is
                // swallowed and reported as false.
                UnibillReceipt obj = FileIO.Deserialize<UnibillReceipt>(receipt);

                receiptObj = obj;
                return true;
            }
            catch
            {
                receiptObj = new UnibillReceipt();
                return false;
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
            PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("GSTORE_Fail"), ScriptLocalization.Get("GSTORE_FailTxt"), ScriptLocalization.Get("GSTORE_Okay"), null));
        }
    }
}
