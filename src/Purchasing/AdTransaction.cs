/*
 * Turns watching a rewarded video ad into a store purchase of one product. Purchase launches the
 * ad, builds a receipt priced with the literal "time" in Currency.Advertisment, and maps each ad
 * outcome to a popup, a PurchaseResult for the caller's callback and, except for Failed, an
 * analytics event. Only a Finished ad records the receipt in the wallet through RecordPurchase,
 * while a Failed ad sends it to support instead.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UserInterface;
using UserInterface.System;

namespace Purchasing
{
    public class AdTransaction : Transaction
    {
        public Product _product;
        public AdTransaction(Product product)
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
            // The delegate runs when the ad ends; a result matching none of the four cases below
            // leaves the caller's callback uncalled.
            Ads.AdVendor.Video.Launch(delegate(Ads.AdResult result)
            {
                var receipt = new Receipt(_product.id, "time", Currency.Advertisment, String.Empty,
                    String.Empty);

                switch (result)
                {
                    case Ads.AdResult.Failed:
                        receipt.error = "Ad Failed";
                        ParseModule.SupportController.RecordFailedPurchase(FileIO.Serialize(receipt), null);
                        FailurePopup(ScriptLocalization.Get("ADFAIL_Failed"));
                        callback(PurchaseResult.Failed, receipt);
                        break;
                    // The receipt keeps an empty error string here, which is how a success differs
                    // from the three failure branches.
                    case Ads.AdResult.Finished:
                        SuccessPopup();
                        RecordPurchase(receipt);
                        callback(PurchaseResult.Succeeded, receipt);
                        AnalyticsEventHandler.virtualPurchase.FireEvent("Advertisement: Succeeded");
                        break;
                    case Ads.AdResult.NoneAvailable:
                        FailurePopup(ScriptLocalization.Get("ADFAIL_None"));
                        receipt.error = "No ads available";
                        callback(PurchaseResult.Failed, receipt);
                        AnalyticsEventHandler.virtualPurchase.FireEvent("Advertisement: None Available");
                        break;
                    case Ads.AdResult.Skipped:
                        FailurePopup(ScriptLocalization.Get("ADFAIL_Skip"));
                        receipt.error = "ad Skipped";
                        callback(PurchaseResult.Failed, receipt);
                        AnalyticsEventHandler.virtualPurchase.FireEvent("Advertisement: Skipped");
                        break;
                }
            }, true);
        }

        public void SuccessPopup()
        {
            // The success popup is optional: a product whose SuccessPopupImage returns null gets
            // no popup, but the purchase is still recorded and reported.
            var image = Product.SuccessPopupImage();
            if (image != null)
                PopupMachine.Spawn(new PurchaseSuccessPopup(image, Product.GetProductName()));
        }

        public void FailurePopup(string message)
        {
            // Title and button text are fixed localized strings; only the body message varies with
            // the ad outcome.
            PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("GSTORE_Fail"), message, ScriptLocalization.Get("GSTORE_Okay"), null));
        }
    }
}
