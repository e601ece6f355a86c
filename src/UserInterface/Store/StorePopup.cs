using System.Collections.Generic;
using Purchasing;
using UserInterface.System;

namespace UserInterface.Store
{
    /// <summary>
    /// The store: one tile per product of a store list, led by the current deals when asked for.
    /// It opens over any popup already up, since it is opened from popups' buttons.
    /// </summary>
    public class StorePopup : Popup
    {
        /// <summary>
        /// The most deals one store shows.
        /// </summary>
        private const int _MAX_DEALS = 2;

        public StorePopup(StoreData data)
        {
            Data = data;
        }

        public StoreData Data { get; private set; }

        protected override string UiToLoad
        {
            get { return "StorePopup"; }
        }

        /// <summary>
        /// Acorns, bought with money; the deals are the adventure deals.
        /// </summary>
        public static void SpawnGoldStore(bool showDeals = false)
        {
            Spawn(ProductList.AcornStoreProducts, showDeals, Currency.Fiat, StoreType.Gold);
        }

        /// <summary>
        /// Hints, bought with acorns; the deals are the quickplay deals.
        /// </summary>
        public static void SpawnHintStore(bool showDeals)
        {
            Spawn(ProductList.HintStoreProducts, showDeals, Currency.Virtual, StoreType.Hint);
        }

        /// <summary>
        /// Totem spins, bought with acorns.
        /// </summary>
        public static void SpawnTotemStore()
        {
            Spawn(ProductList.TotemStoreProducts, false, Currency.Virtual, StoreType.Totem);
        }

        private static void Spawn(List<StoreProduct> products, bool showDeals, Currency currency, StoreType type)
        {
            StoreData data = new StoreData
            {
                products = products,
                showDeals = showDeals,
                currency = currency,
                type = type
            };
            PopupMachine.Spawn(new StorePopup(data), true);
        }

        /// <summary>
        /// The unconsumed deals this store leads with; none unless the data asks for deals.
        /// </summary>
        public List<GroupedProduct> GetDeals()
        {
            if (!Data.showDeals)
            {
                return new List<GroupedProduct>();
            }
            switch (Data.type)
            {
                case StoreType.Gold:
                    return ProductList.GetAdventureDeals(_MAX_DEALS);
                case StoreType.Hint:
                    return ProductList.GetQuickPlayDeals(_MAX_DEALS);
                default:
                    return new List<GroupedProduct>();
            }
        }
    }
}
