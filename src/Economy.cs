using System;
using System.Linq;
using System.Collections.Generic;
using ParseModule;
using Purchasing;

public static class DailyDeals
{
    /// <summary>
    /// Stays null until first read, then holds the default outline for the rest of the session.
    /// </summary>
    private static DailyDealOutline? _outline = null;

    /// <summary>
    /// Added to the day-of-year seed so each Refresh on the same day rolls a different set of
    /// deals.
    /// </summary>
    private static int offset = 0;
    /// <summary>
    /// Property to allecate the local copy of daily deal data or revert to the default
    /// </summary>
    public static DailyDealOutline Outline
    {
        get
        {
            if (!_outline.HasValue)
            {
                _outline = DailyDealOutline.Default();
            }
            return _outline.Value;
        }
    }

    /// <summary>
    /// Apply daily discounts to a random selection of products
    /// However many sales are active, this will ensure that the discount requirement is all
    /// </summary>
    public static void ApplyDailyDiscounts()
    {
        // Pull out all discountable products
        List<StoreProduct> allProducts = ProductList.DiscountableProducts;
        
        // Calculate the number of sales we have for today and return if that's the maximum required
        int currentSales = CurrentSales(allProducts);
        // Nothing is added once the number already on sale reaches the maximum.
        if (currentSales >= Outline.maxSales)
            return;

        // Calculate the difference of sale to have, remove sales we already have
        UnityEngine.Random.seed = DateTime.UtcNow.DayOfYear + offset;
        // The seed depends on the UTC day plus offset, so the same day and offset give the same
        // roll. With the default 3 and 3 and one item already on sale, this requires 2 more.
        int salesRequired = UnityEngine.Random.Range(Outline.minSales, Outline.maxSales + 1) - currentSales; // Exclusive so we add 1 to make inclusive
        // Reached when the roll is no higher than the current number of sales.
        if (salesRequired <= 0)
            return;

        // For however many discounts we've rolled for
        for (int i = 0; i < Math.Min(salesRequired, allProducts.Count - currentSales); i++)
        {
            // Get a randome product
            int productIndex = Rand(allProducts);

            // While the product is on sale (limited discounting)
            while (allProducts[productIndex].OnSale())
            {
                // Get another
                productIndex = Rand (allProducts);
            }

            // The loop above keeps drawing until it finds an item not on sale; the bound on the for
            // loop leaves at least one such item on every pass.
            StoreProduct product = allProducts[productIndex];

            // Grab a discount scale from the outline, it may be positive (restricted below)
            product.priceScale = SelectDiscount(product, Outline);
            // The sale runs until local midnight tomorrow, while the seed uses the UTC day.
            product.saleEndDate = DateTime.Today.AddDays(1f);
            // Recomputes the product's sale values from the new price scale.
            product.UpdateSaleValues();
        }
        // Reset the random state, just to be safe
        UnityEngine.Random.seed = (int)DateTime.UtcNow.Ticks;
    }

    public static void Refresh()
    {
        // Bumped before clearing so the new roll differs from the one made earlier that day.
        offset++;
        for (int i = 0; i < ProductList.DiscountableProducts.Count; i++)
        {
            // Clears every discount first, so CurrentSales counts zero and a full set is rolled.
            ProductList.DiscountableProducts[i].priceScale = 1f;
            ProductList.DiscountableProducts[i].UpdateSaleValues();
        }
        ApplyDailyDiscounts();
    }

    private static int CurrentSales(List<StoreProduct> products)
    {
        int amountOnSale = 0;
        for (int i = 0; i < products.Count; i++)
        {
            if (products[i].OnSale())
            {
                amountOnSale++;
                UnityEngine.Debug.Log("Product: " + products[i].id + " on sale");
            }
        }

        return amountOnSale;
    }

    /// <summary>
    /// Returns a price multiplier, for example a 15% discount gives 0.85, or 1.15 on an
    /// AcornProduct, which grows the amount given rather than lowering the price.
    /// </summary>
    private static float SelectDiscount(StoreProduct product, DailyDealOutline outline)
    {
        // cast the product, we may have a soft currency product in which case the scaling is inverted
        AcornProduct acornProduct = product as AcornProduct;
        // Select the appropriate price value for scaling
        int price = acornProduct == null ? product.Price(Currency.Virtual) : acornProduct.amount;
        
        // Roll a value between 0 and 1 and initialise a counter and a selection value
        float roll = UnityEngine.Random.Range(0f, 1f);
        // Running total of the weights; the first pair whose total passes the roll is taken. With
        // a roll of 0.5 and the default table, 0.40 does not pass and 0.65 does, so the discount
        // is 15%.
        float counter = 0f;
        // Stays 0, meaning a scale of exactly 1, when no pair qualifies.
        float selection = 0f;
        // Foreach discount value
        for (int i = 0; i < outline.discountPairs.Count; i ++)
        {   
            // Grab the discount vector
            UnityEngine.Vector2 discount = outline.discountPairs[i];
            // Add the weighting
            counter += discount.y;
            // If we have exceeded the roll and the discount still changes the rounded
            // price value, we can use this one.
            if (counter > roll && UnityEngine.Mathf.RoundToInt((1f - discount.x) * price) < price)
            {
                // Pairs whose discount would not change the rounded price are passed over. At a
                // price of 3, 10% gives 2.7, which rounds back to 3, so the next pair whose
                // running total passes the roll is tried.
                selection = discount.x;  
                break;
            }
        }
        // Return the inverted saleValue
        return acornProduct == null ? 1f - selection : 1f + selection;
    }

    /// <summary>
    /// Returns an index from 0 to Count - 1, since Unity's integer Range excludes the upper bound.
    /// </summary>
    private static int Rand(List<StoreProduct> products)
    {
        return UnityEngine.Random.Range (0, products.Count);
    }
}

///<summary>
/// A structure holding information about the required distribution of daily deals
/// </summary>
public struct DailyDealOutline
{
    /// <summary>
    /// Both ends of the daily sale count; the roll picks a value between them inclusive.
    /// </summary>
    public int minSales, maxSales;
    /// <summary>
    /// x is the discount fraction and y its weight; weights that total 1 let every roll match a
    /// pair.
    /// </summary>
    public List<UnityEngine.Vector2> discountPairs;
    /// <summary>
    /// Names of the store sections whose items may be discounted.
    /// </summary>
    public HashSet<string> stores;

    public DailyDealOutline(int minSales, int maxSales, List<UnityEngine.Vector2> discountPairs, HashSet<string> stores)
    {
        this.minSales = minSales;
        this.maxSales = maxSales;
        this.discountPairs = discountPairs;
        this.stores = stores;
    }

    /// <summary>
    /// Establises a static discount distribution function default
    /// Roll 3 daily sales
    /// Restrict items that can be on sale to Boosters and Acorns
    /// Ensure the following sales distribution where $d$ is the discount, $w$ is weight:
    /// d, w
    /// 10%, 40%
    /// 15%, 25%
    /// 25%, 15%
    /// 30%, 10%
    /// 40%, 8%
    /// 50%, 2%
    /// </summary>
    public static DailyDealOutline Default()
    {

        List<UnityEngine.Vector2> discountPairs = new List<UnityEngine.Vector2>
        {
            new UnityEngine.Vector2(0.1f, 0.40f),
            new UnityEngine.Vector2(0.15f, 0.25f),
            new UnityEngine.Vector2(0.25f, 0.15f),
            new UnityEngine.Vector2(0.3f, 0.1f),
            new UnityEngine.Vector2(0.4f, 0.08f),
            new UnityEngine.Vector2(0.5f, 0.02f)
        };
        HashSet<string> stores = new HashSet<string>
        {
            "Booster",
            "Acorn"
        };

        // The minimum and maximum are both 3, so each day aims for exactly three sales.
        return new DailyDealOutline(3, 3, discountPairs, stores);
    }
}
