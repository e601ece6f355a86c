/*
 * Describes a store view: its type, products, currency and whether deals show.
 */
using System.Collections.Generic;
using Purchasing;

namespace UserInterface.Store
{
    public enum StoreType
    {
        Gold,
        Booster,
        Hint,
        Totem,
    }

    /// <summary>
    /// A default StoreData has null products, Virtual currency and Gold type.
    /// </summary>
    public struct StoreData
    {
        public List<StoreProduct> products;
        public bool showDeals;
        public Currency currency;
        public StoreType type;
    };
}
