/*
 * Routes billing through one IBill handler, created as a UnityPurchasingWrapper when the class is
 * first used, and tracks initialisation state. Init sets State to Loading; when the handler
 * reports back, it stores the reported state, raises OnInitialised and only then calls the
 * optional callback with the state and product dictionary. Purchase, GetCurrencyCode and
 * GetDurablePurchases pass straight through to the handler, so their behaviour before
 * initialisation finishes depends on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParseModule;
using ParseModule.ServerData;
using ParseModule.LocalData;



namespace Purchasing
{
	static class Biller
	{
        #region Variables
        static IBill _handler = new UnityPurchasingWrapper();
        #endregion



        #region Properties
        public static event Action<BillerState> OnInitialised;

        public static BillerState State { get; private set; }
        #endregion



        #region Public Functionality
        public static void Init(List<ProductDefinition> productDefs, Action<BillerState, Dictionary<string, string>> callback = null)
        {
            Debug.Log("Initialising billing with " + productDefs.Count + " products");
            State = BillerState.Loading;
            _handler.Init(productDefs, (state, products) =>
            {
                State = state;
                if (OnInitialised != null) OnInitialised(State);
                if (callback != null)
                    callback(state, products);
            });
        }

        public static void Purchase(string id, OnPurchased callback)
        {
            _handler.Purchase(id, callback);
        }

        public static string GetCurrencyCode()
        {
            return _handler.GetCurrencyCode();
        }

        public static List<string> GetDurablePurchases()
        {
            return _handler.DurablePurchases();
        }
        #endregion
    }
}
