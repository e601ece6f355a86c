/*
 * Builds the product catalog from server product records and sorts it into per-store lists.
 * SetProducts drives the whole pass: CreateProducts derives a type from each id, parses prices and
 * store entries, builds a Product, records it in AllProducts and queues it per store in
 * _storeOrderer, and PopulateStores then sorts those queues into the public lists. Products with a
 * Fiat price are also cached by lower-cased id in _primaryFiat and Definitions, and AssignPrices
 * later writes store prices onto them. All state is static and is added to, not reset, by these
 * methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ParseModule;
using ParseModule.LocalData;
using Purchasing;
using UserInterface;
using AnimalProduct = Purchasing.AnimalProduct;

public static class ProductList
{
	//consumables
	public static List<StoreProduct> AcornStoreProducts = new List<StoreProduct>();
	/// <summary>
	/// Filled from "AltAcorn" queue entries, which SaveProduct creates by prefixing "Alt" to the
	/// store name for Fiat-purchasable records that have a SecondaryId.
	/// </summary>
	public static List<StoreProduct> AltAcornStoreProducts = new List<StoreProduct>();
	public static List<StoreProduct> BoosterStoreProducts = new List<StoreProduct>();
	public static List<StoreProduct> HintStoreProducts = new List<StoreProduct>();
	public static List<StoreProduct> TotemStoreProducts = new List<StoreProduct>();

	/// <summary>
	/// Every QuickPlayPackProduct is appended here as it is saved; PopulateStores replaces the list
	/// with the sorted "QuickPlay" queue when that store exists.
	/// </summary>
	public static List<QuickPlayPackProduct> AllQuickPlayProducts = new List<QuickPlayPackProduct>();
	public static List<GroupedProduct> QuickPlayDeals = new List<GroupedProduct>();
	public static List<GroupedProduct> AdventureDeals = new List<GroupedProduct>();

	public static List<AnimalProduct> AnimalProducts = new List<AnimalProduct>();

	//purchasing system reference
	public static List<ProductDefinition> Definitions = new List<ProductDefinition>();
	/// <summary>
	/// Keyed by product.id; Dictionary.Add throws on a second product with the same id.
	/// </summary>
	public static Dictionary<string, Product> AllProducts = new Dictionary<string, Product>();
	/// <summary>
	/// Store name mapped to (position, product) entries collected while products are created;
	/// PopulateStores sorts each list by position.
	/// </summary>
	private static Dictionary<string, List<OrderedProduct>> _storeOrderer = new Dictionary<string, List<OrderedProduct>>();

	//single
	public static Product MoreMoves;
	public static Product PassRoadblock;
	public static Product RefillLives;

	/// <summary>
	/// Holds each StoreProduct listed in at least one store named by DailyDeals.Outline.stores; the
	/// set below keeps a product that sits in several such stores from being added twice.
	/// </summary>
	public static List<StoreProduct> DiscountableProducts = new List<StoreProduct>();
	private static HashSet<string> _disocuntableProductsAdded = new HashSet<string>();

	/// <summary>
	/// Composites are created last because a bundle can only include products already in
	/// AllProducts, and daily discounts are applied only after the store lists exist.
	/// </summary>
	public static void SetProducts(List<DurableProduct> durableProducts, List<ConsumableProduct> consumableProducts, List<CompositeProduct> compositeProducts, List<ParseModule.LocalData.AnimalProduct> animalProducts)
	{
		CreateProducts(durableProducts);
		CreateProducts(consumableProducts);
		CreateProducts(animalProducts);
		CreateProducts(compositeProducts);
		PopulateStores();
		DailyDeals.ApplyDailyDiscounts();
	}

	//createproducts

	private static void CreateProducts<T>(List<T> serverProducts) where T : IServerProduct
	{
		for (int i = 0; i < serverProducts.Count; i++)
		{
			IServerProduct serverProduct = serverProducts[i];
			// Records with no ProductId are skipped before any product is built.
			if (string.IsNullOrEmpty(serverProduct.ProductId))
			{
				continue;
			}
			// The type is one dot-separated segment of the id, e.g. "x.y.acorn" gives "acorn" and
			// "x.alt.y.hints" gives "hints".
			string productType = GetProductType(GetLocalId(serverProduct));
			if (productType == string.Empty)
			{
				Debug.LogError("Invalid Product id: " + serverProduct.ProductId + " " + serverProduct.Name);
				continue;
			}
			var prices = GetProductCurrency(serverProduct.Prices);
			// Store entries written without "(n)" get position 10000000, so they sort after
			// numbered entries; composites reparse below with 0, since SaveGroupedProduct adds its
			// own base.
			var stores = ParseToDictionary(serverProduct.Stores, 10000000);
			Product product = null;
			bool addToAltStore = !string.IsNullOrEmpty(serverProduct.SecondaryId);
			bool addToPrimaryStore = !string.IsNullOrEmpty(serverProduct.ProductId);
			if (serverProduct is DurableProduct)
			{
				product = CreateDurableProduct((DurableProduct) serverProduct, productType, prices);
				SaveProduct(product, stores, addToPrimaryStore, addToAltStore);
			}
			else if (serverProduct is ConsumableProduct)
			{
				product = CreateConsumableProduct((ConsumableProduct) serverProduct, productType, prices);
				SaveProduct(product, stores, addToPrimaryStore, addToAltStore);
			}
			else if (serverProduct is CompositeProduct)
			{
				stores = ParseToDictionary(serverProduct.Stores, 0);
				product = CreateCompositeProduct((CompositeProduct) serverProduct, prices);
				SaveGroupedProduct((CompositeProduct) serverProduct, product, stores, addToPrimaryStore, addToAltStore);
			}
			else if (serverProduct is ParseModule.LocalData.AnimalProduct)
			{
				product = CreateAnimalProduct((ParseModule.LocalData.AnimalProduct) serverProduct, prices);
				SaveProduct(product, stores, addToPrimaryStore, addToAltStore);
			}
			// Null here means the type had no matching case in the create method for that record
			// kind.
			if(product == null)
			{
				Debug.LogWarning("Couldn't create product: " + serverProduct.ProductId);
				continue;
			}
			CacheDefinitions(serverProduct, product);
		}
	}

	/// <summary>
	/// Only products with a Fiat price are cached; the id is lower-cased, and a second record whose
	/// lower-cased id matches makes the Add throw.
	/// </summary>
	private static void CacheDefinitions(IServerProduct serverProduct, Product product)
	{
		if (!product.IsPurchasable(Currency.Fiat))
		{
			return;
		}
		if (!string.IsNullOrEmpty(serverProduct.ProductId))
		{
			var productId = serverProduct.ProductId;
			productId = productId.ToLower();
			_primaryFiat.Add(productId, product);
			Definitions.Add(new ProductDefinition(productId, product.isConsumable));
		}
	}

	/// <summary>
	/// priceRegister must hold a price for every cached key, or the indexer throws
	/// KeyNotFoundException; storeId is set to the lower-cased key that GetProductFromStoreID and
	/// UseProduct look up.
	/// </summary>
	public static void AssignPrices(Dictionary<string, string> priceRegister)
	{
		Debug.Log(Biller.GetCurrencyCode());
		foreach (var product in _primaryFiat)
		{
			product.Value.SetPrice(priceRegister[product.Key]);
			product.Value.storeId = product.Key;
		}
	}

	private static string GetLocalId(IServerProduct serverProduct)
	{
		if (string.IsNullOrEmpty(serverProduct.ProductId))
		{
			return serverProduct.SecondaryId;
		}
		return serverProduct.ProductId;
	}

	//create products
	private static Product CreateConsumableProduct(ConsumableProduct p, string productType, Dictionary<Currency, int> prices)
	{
		// Unknown types return null; "moves" and "roadblock" are built without display mode, price
		// scale or sale end date.
		switch (productType)
		{
			case "acorn":
				return new AcornProduct(GetLocalId(p), p.Amount, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "hints":
				return new HintsProduct(p.ProductId, p.Name, prices, p.Amount, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "spinToken":
				return new SpinTokenProduct(p.ProductId, p.Name, p.Amount, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "refillLives":
				return new RefillLivesProduct(p.ProductId, p.Name, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "extraLives":
				return new ExtraLivesProduct(p.ProductId, p.Name, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "unlimitedLives":
				return new UnlimitedLivesProduct(p.ProductId, p.Name, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "movesPercent":
				return new MovedPercentProduct(p.ProductId, p.Name, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
			case "moves":
				return new ExtraMovesProduct(p.ProductId, p.Name, prices);
			case "roadblock":
				return new RoadblockUnlockProduct(p.ProductId, p.Name, prices);
		}
		return null;
		
	}

	/// <summary>
	/// Only "quickPlay" and "movesPercent" are handled for durables; the pack number comes from the
	/// id's last segment, and DisplayMode "ComingSoon" sets the pack's flag.
	/// </summary>
	private static Product CreateDurableProduct(DurableProduct p, string productType, Dictionary<Currency, int> prices)
	{
		Dictionary<UnlockCondition, int> conditions = GetUnlockConditions(p.UnlockConditions);
		switch (productType)
		{
			case "quickPlay":
				return new QuickPlayPackProduct(GetLocalId(p), p.Name, GetIdNum(p.ProductId), prices, conditions, p.DisplayMode == "ComingSoon");
			case "movesPercent":
				return new MovedPercentProduct(p.ProductId, p.Name, prices, Display(p.DisplayMode), p.PriceScale, p.SaleEndDate);
		}
		return null;
	}

	private static Product CreateCompositeProduct(CompositeProduct p, Dictionary<Currency, int> prices)
	{
		var products = new List<Product>();
		// Content ids missing from AllProducts are logged and left out, so the bundle holds only
		// the products that were found.
		for (int i = 0; i < p.Contents.Count; i++)
		{
			if (AllProducts.ContainsKey(p.Contents[i]))
			{
				products.Add(AllProducts[p.Contents[i]]);
			}
			else
			{
				Debug.LogError("Bundle Contains Product that has not been downloaded: " + p.Contents[i]);
			}
			
		}
		var expiration = GetExpirations(p.Expiration);
		var endDate = GetExpirationDate(p, expiration);
		bool neverExpires = expiration.ContainsKey(DealExpiration.Never);
		return new GroupedProduct(GetLocalId(p), p.Name, prices, neverExpires, products, expiration, endDate);
	}

	private static Product CreateAnimalProduct(ParseModule.LocalData.AnimalProduct p, Dictionary<Currency, int> prices)
	{
		Dictionary<UnlockCondition, int> conditions = GetUnlockConditions(p.UnlockConditions);
		return new AnimalProduct(p.ProductId, p.Name, prices, p.UniqueId, p.Rarity, p.Path, conditions);
	}

	//Store Locals

	private static Dictionary<string, DateTime> DealStartTimes
	{
		// Loaded lazily from the "DealStartTimes" file on first read and kept in _dealStartTimes
		// afterward; the setter rewrites the whole file.
		get
		{
			if (_dealStartTimes == null)
			{
				if (FileIO.FileExists("DealStartTimes"))
				{
					_dealStartTimes =
						FileIO.Deserialize<Dictionary<string, DateTime>>(FileIO.ReadFromDisk<string>("DealStartTimes"));
				}
				else
				{
					_dealStartTimes = new Dictionary<string, DateTime>();
				}
			}
			return _dealStartTimes;
		}
		set
		{
			_dealStartTimes = value;
			FileIO.WriteToDisk(FileIO.Serialize(value), "DealStartTimes");
		}
	}

	/// <summary>
	/// The stored value is an end time: the first call for a deal with Time(48) saves UtcNow plus
	/// 48 hours under its ProductId, and later calls, including on later launches, return that
	/// saved time so the countdown is not restarted.
	/// </summary>
	private static DateTime? GetExpirationDate(CompositeProduct product, Dictionary<DealExpiration, int> expiration)
	{
		if (!expiration.ContainsKey(DealExpiration.Time))
		{
			return null;
		}
		if (DealStartTimes.ContainsKey(product.ProductId))
		{
			return DealStartTimes[product.ProductId];
		}
		TimeSpan offset = TimeSpan.FromHours(expiration[DealExpiration.Time]);
		var newDate = DateTime.UtcNow + offset;
		// The property is assigned back so its setter writes the updated dictionary to disk;
		// adding to it alone would change memory only.
		var DSTs = DealStartTimes;
		DSTs.Add(product.ProductId, newDate);
		DealStartTimes = DSTs;
		return newDate;
	}

	/// <summary>
	/// Keys that are not DealExpiration names fall back to Owned; two such keys in one list both
	/// map to Owned and the second Add throws.
	/// </summary>
	private static Dictionary<DealExpiration, int> GetExpirations(List<string> expiration)
	{
		var parsedExpiration = ParseToDictionary(expiration, 0);
		var expirations = new Dictionary<DealExpiration, int>();
		foreach (var expiry in parsedExpiration)
		{
			DealExpiration setting;
			try
			{
				setting = (DealExpiration)Enum.Parse(typeof (DealExpiration), expiry.Key);
			}
			catch (Exception)
			{
				Debug.LogError("Couldn't parse currency: " + expiry.Key);
				setting = DealExpiration.Owned;
			}
			expirations.Add(setting, expiry.Value);
		}
		return expirations;
	}

	/// <summary>
	/// For each store, a product that does not derive from StoreProduct is accepted only for
	/// "Roadblock" or "Moves"; any other store logs an error and stops processing the remaining
	/// stores.
	/// </summary>
	private static void SaveProduct(Product product, Dictionary<string, int> stores, bool addToPrimaryStore, bool addToAltStore)
	{
		if (product == null)
		{
			return;
		}
		AllProducts.Add(product.id, product);
		var quickPlayProduct = product as QuickPlayPackProduct;
		if (quickPlayProduct != null)
		{
			AllQuickPlayProducts.Add(quickPlayProduct);
		}
		if (stores.Count == 0)
		{
			return;
		}
		foreach (var store in stores)
		{
			// IsSubclassOf is false for an instance whose type is exactly StoreProduct, so only
			// derived types pass.
			if (!product.GetType().IsSubclassOf(typeof(StoreProduct)))
			{
				if (SingleProduct(product, store.Key))
					continue;
				Debug.LogError(String.Format("Product {0} is marked for a store but does not inherit from StoreProduct", product.id));
				break;
			}
			if (DailyDeals.Outline.stores.Contains(store.Key) && !_disocuntableProductsAdded.Contains(product.id))
			{
				DiscountableProducts.Add(product as StoreProduct);
				_disocuntableProductsAdded.Add(product.id);
			}
			if (addToPrimaryStore)
			{
				AddProductToStore(product, store.Key, store.Value);
			}
			// Products without a Fiat price never get an "Alt" store entry.
			if (!product.IsPurchasable(Currency.Fiat))
			{
				continue;
			}
			if (addToAltStore)
			{
				// "Alt" + "Acorn" gives "AltAcorn", the key PopulateStores reads.
				AddProductToStore(product, "Alt" + store.Key, store.Value);
			}
		}
	}

	private static void AddProductToStore(Product product, string store, int position)
	{
		if (_storeOrderer.ContainsKey(store))
		{
			_storeOrderer[store].Add(new OrderedProduct(position, product));
		}
		else
		{
			_storeOrderer.Add(store, new List<OrderedProduct>{new OrderedProduct(position, product)});
		}
	}

	private static void SaveGroupedProduct(CompositeProduct info, Product createdProduct, Dictionary<string, int> stores, bool addToPrimaryStore, bool addToAltStore)
	{
		if (createdProduct == null)
		{
			return;
		}
		AllProducts.Add(createdProduct.id, createdProduct);
		// Bundles whose sale days include today start at 0 instead of 3, so they sort ahead. The
		// per-store value is added to that base in each store, e.g. base 3 with stores (1) then (2)
		// gives positions 4 and then 5.
		int bundlesOfTheDayPosition = 3;
		var saleDays = info.SaleDays;
		// DayOfWeek casts to 0 for Sunday through 6 for Saturday, so SaleDays must use that
		// numbering.
		if (saleDays.Contains((int) DateTime.UtcNow.DayOfWeek))
		{
			bundlesOfTheDayPosition = 0;
		}
		foreach (var store in stores)
		{
			int position = bundlesOfTheDayPosition + store.Value;
			if (_storeOrderer.ContainsKey(store.Key))
			{
				_storeOrderer[store.Key].Add(new OrderedProduct(position, createdProduct));
			}
			else
			{
				_storeOrderer.Add(store.Key, new List<OrderedProduct>{new OrderedProduct(position, createdProduct)});
			}
		}
	}

	/// <summary>
	/// Stores "Roadblock" and "Moves" each hold one product, and a later product listed there
	/// replaces the earlier one.
	/// </summary>
	private static bool SingleProduct(Product product, string store)
	{
		if (store == "Roadblock")
		{
			PassRoadblock = product;
			return true;
		}
		else if (store == "Moves")
		{
			MoreMoves = product;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores with no queued entries keep whatever list they already had; RefillLives takes the
	/// first queued entry in insertion order, without sorting.
	/// </summary>
	public static void PopulateStores()
	{
		if (_storeOrderer.ContainsKey("Booster"))
		{
			BoosterStoreProducts = SortByOrder<StoreProduct>(_storeOrderer["Booster"]);
		}
		if (_storeOrderer.ContainsKey("Hint"))
		{
			HintStoreProducts = SortByOrder<StoreProduct>(_storeOrderer["Hint"]);
		}
		if (_storeOrderer.ContainsKey("Totem"))
		{
			TotemStoreProducts = SortByOrder<StoreProduct>(_storeOrderer["Totem"]);
		}
		if (_storeOrderer.ContainsKey("Acorn"))
		{
			AcornStoreProducts = SortByOrder<StoreProduct>(_storeOrderer["Acorn"]);
		}
		if (_storeOrderer.ContainsKey("AltAcorn"))
		{
			AltAcornStoreProducts = SortByOrder<StoreProduct>(_storeOrderer["AltAcorn"]);
		}
		if (_storeOrderer.ContainsKey("QuickPlay"))
		{
			AllQuickPlayProducts = SortByOrder<QuickPlayPackProduct>(_storeOrderer["QuickPlay"]);
		}
		if (_storeOrderer.ContainsKey("RefillLives"))
		{
			RefillLives = _storeOrderer["RefillLives"][0].product;
		}
		if (_storeOrderer.ContainsKey("QuickPlayDeals"))
		{
			QuickPlayDeals = SortByOrder<GroupedProduct>(_storeOrderer["QuickPlayDeals"]);
		}
		if (_storeOrderer.ContainsKey("AdventureDeals"))
		{
			AdventureDeals = SortByOrder<GroupedProduct>(_storeOrderer["AdventureDeals"]);
		}
		if (_storeOrderer.ContainsKey("Animal"))
		{
			AnimalProducts = SortAnimals(_storeOrderer["Animal"]);
		}
	}

	//Post Download Actions
	private static string GetProductType(string productId)
	{
		if(string.IsNullOrEmpty(productId))
		{
			return string.Empty;
		}
		var split = productId.Split('.');
		// Ids containing ".alt." carry one extra segment, so the type is read one position later;
		// ids with too few segments give an empty string, which CreateProducts rejects.
		int secondaryIdPosition = productId.Contains(".alt.") ? 3 : 2;
		if (split.Length > secondaryIdPosition)
		{
			return split[secondaryIdPosition];
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the last dot-separated segment as a number, e.g. "x.y.quickPlay.7" gives 7; a
	/// non-numeric segment gives 0.
	/// </summary>
	private static int GetIdNum(string productId)
	{
		if(string.IsNullOrEmpty(productId))
		{
			return 0;
		}
		var split = productId.Split('.');
		string id = split[split.Length-1];
		int amount = 0;
		int.TryParse(id,out amount);
		return amount;
	}

	/// <summary>
	/// Walks QuickPlayDeals in sorted order and returns up to maxAmount deals that are not
	/// consumed; maxAmount of 0 or less returns an empty list.
	/// </summary>
	public static List<GroupedProduct> GetQuickPlayDeals(int maxAmount)
	{
		List<GroupedProduct> deals = new List<GroupedProduct>();
		for(int i = 0; i < QuickPlayDeals.Count && deals.Count < maxAmount; i++)
		{
			if(!QuickPlayDeals[i].IsConsumed())
			{
				deals.Add(QuickPlayDeals[i]);
			}
		}
		return deals;
	}

	/// <summary>
	/// Swaps the list reference, so it must run after PopulateStores; afterward both fields refer
	/// to the same list.
	/// </summary>
	public static void CheckForCorrectAcornStore()
	{
		if(SecondaryPricingSet)
		{
			AcornStoreProducts = AltAcornStoreProducts;
		}
	}

	/// <summary>
	/// Sorts the queue in place; List.Sort is not stable, so entries with equal positions can come
	/// out in any order, and entries not of type T become null.
	/// </summary>
	static private List<T> SortByOrder<T>(List<OrderedProduct> ordered) where T : Product
	{
		List<T> products = new List<T>();
		ordered.Sort( (p1, p2) => p1.order.CompareTo(p2.order));
		for (int i = 0; i < ordered.Count; i++)
		{
			products.Add(ordered[i].product as T);
		}
		return products;
	}

	/// <summary>
	/// Store positions are ignored here; animals are ordered by UniqueId alone.
	/// </summary>
	static private List<AnimalProduct> SortAnimals(List<OrderedProduct> ordered)
	{
		List<AnimalProduct> products = new List<AnimalProduct>();
		for (int i = 0; i < ordered.Count; i++)
		{
			products.Add(ordered[i].product as AnimalProduct);
		}
		products.Sort((p1, p2) => p1.UniqueId.CompareTo(p2.UniqueId));
		return products;
	}

	/// <summary>
	/// Products without a Fiat price are always usable; a Fiat product is usable only when its
	/// storeId is cached in the dictionary that matches the current pricing mode.
	/// </summary>
	private static bool UseProduct(Product product)
	{
		if (!product.IsPurchasable(Currency.Fiat))
		{
			return true;
		}
		bool useSecondaryProduct = SecondaryPricingSet &&
		                           !string.IsNullOrEmpty(product.storeId) &&
		                           _secondaryFiat.ContainsKey(product.storeId);

		bool usePrimaryProduct = !SecondaryPricingSet &&
		                           !string.IsNullOrEmpty(product.storeId) &&
		                           _primaryFiat.ContainsKey(product.storeId);
		return  useSecondaryProduct || usePrimaryProduct;
	}

	/// <summary>
	/// Ordinal comparison orders by character code, so "B..." sorts before "a...".
	/// </summary>
	static private void SortByAlphabetical(ref List<StoreProduct> products)
	{
		products.Sort((p1, p2) => String.Compare(p1.id, p2.id, StringComparison.Ordinal));
	}

	/// <summary>
	/// Looks up by product id, the AllProducts key, not by store id.
	/// </summary>
	public static void RestoreProduct(string id)
	{
		if (AllProducts.ContainsKey(id))
		{
			Debug.Log("Restored Purchase of "+ id);
			AllProducts[id].Apply();
		}
		else
		{
			Debug.LogError("Product could not be restored because it does not exist \n" + id);
		}
	}

	/// <summary>
	/// Keys are the lower-cased ids from CacheDefinitions and the lookup is case-sensitive, so
	/// callers must pass lower-case ids.
	/// </summary>
	static public Product GetProductFromStoreID(string id)
	{
		if(_primaryFiat.ContainsKey(id))
		{
			return _primaryFiat[id];
		}
		else
		{
			return null;
		}
	}

	//Parsing helpers
	static private Dictionary<Currency, int> GetProductCurrency(List<string> prices)
	{
		var parsedPrices = ParseToDictionary(prices, 0);
		var currencyPrices = new Dictionary<Currency, int>();
		foreach (var price in parsedPrices)
		{
			Currency currency;
			try
			{
				currency = (Currency) Enum.Parse(typeof (Currency), price.Key);
			}
			catch (Exception)
			{
				Debug.LogError("Couldn't parse currency: " + price.Key);
				currency = Currency.None;
			}
			currencyPrices.Add(currency, price.Value);
		}
		return currencyPrices;
	}

	//	Consolidated_01(1)
	private static Dictionary<string, int> ParseToDictionary(List<string> stores, int defaultVal)
	{
		var result = new Dictionary<string, int>();
		for (int i = 0; i < stores.Count; i++)
		{
			if (!stores[i].Contains("("))
			{
				result.Add(stores[i], defaultVal);
				continue;
			}
			var split = stores[i].Split('(');
			string store = split[0];
			string numString = split[split.Length - 1].Split(')')[0];
			int num = defaultVal;
			// int.TryParse sets num to 0 on failure, so "Acorn(x)" gives Acorn:0 rather than
			// defaultVal.
			int.TryParse(numString, out num);
			result.Add(store, num);
		}
		return result;
	}

	/// <summary>
	/// Unknown condition names map to UnlockCondition.None, and two such names in one list make the
	/// second Add throw.
	/// </summary>
	static private Dictionary<UnlockCondition, int> GetUnlockConditions(List<string> unlockConditions)
	{
		var parsedCondtions = ParseToDictionary(unlockConditions, 0);
		var conditions = new Dictionary<UnlockCondition, int>();
		foreach (var condition in parsedCondtions)
		{
			UnlockCondition c;
			try
			{
				c = (UnlockCondition) Enum.Parse(typeof (UnlockCondition), condition.Key);
			}
			catch (Exception)
			{
				Debug.LogError("Couldn't parse condition: " + condition.Key);
				c = UnlockCondition.None;
			}
			conditions.Add(c, condition.Value);
		}
		return conditions;
	}

	static private ProductDisplayStatus Display(string displayType)
	{
		switch (displayType)
		{
			case "Popular":
				return ProductDisplayStatus.Popular;
			case "BestValue":
				return ProductDisplayStatus.BestValue;
			default:
				return ProductDisplayStatus.None;
		}
	}

	/// <summary>
	/// Same selection as GetQuickPlayDeals, over AdventureDeals.
	/// </summary>
	public static List<GroupedProduct> GetAdventureDeals(int max)
	{
		List<GroupedProduct> deals = new List<GroupedProduct>();
		for(int i = 0; i < AdventureDeals.Count && deals.Count < max; i++)
		{
			if(!AdventureDeals[i].IsConsumed())
			{
				deals.Add(AdventureDeals[i]);
			}
		}
		return deals;
	}

	/// <summary>
	/// The currency code is read once, on first access, and pricingStatus caches the result for the
	/// rest of the run: -1 not yet read, 1 for the listed codes, 0 for any other.
	/// </summary>
	public static bool SecondaryPricingSet
	{
		get
		{
			if (pricingStatus == -1)
			{
				switch (Biller.GetCurrencyCode())
				{
					case "CNY":
					case "INR":
					case "MXN":
					case "IDR":
						pricingStatus = 1;
						break;
					default:
						pricingStatus = 0;
						break;
				}
			}
			return pricingStatus == 1;
		}
	}

	//cache
	private static int pricingStatus = -1;
	
	/// <summary>
	/// Lower-cased store id mapped to product, filled by CacheDefinitions for Fiat-purchasable
	/// products.
	/// </summary>
	private static Dictionary<string, Product> _primaryFiat = new Dictionary<string, Product>();
	private static Dictionary<string, Product> _secondaryFiat = new Dictionary<string, Product>();
	private static Dictionary<string, DateTime> _dealStartTimes;

	/// <summary>
	/// Pairs a product with its position in one store so the queue can be sorted before the product
	/// lists are built.
	/// </summary>
	private struct OrderedProduct
	{
		public int order;
		public Product product;

		public OrderedProduct(int order, Product product)
		{
			this.order = order;
			this.product = product;
		}
	}
}
