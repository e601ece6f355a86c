/*
 * Groups a store product with its currency and store type for one slide.
 */
using Purchasing;
using UserInterface.Store;

public struct ProductSlideData {
    public StoreProduct product;
    public Purchasing.Currency currency;
    public StoreType type;
}
