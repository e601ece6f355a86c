/*
 * Runs in-app purchases for a Facebook Canvas build and reports localised prices back to the
 * caller. Init first fills a table of currency symbols. It then asks Facebook for the user's
 * currency and USD exchange rate, and only after that reply, parsed or not, requests each product
 * by its converted id. Every product reply is appended to a shared list, and when the list length
 * reaches the number of requests, the stored init callback gets Ready or Failed with a map from
 * local id to price string. Purchase opens the Canvas payment dialog and reports success only when
 * the reply carries a payment_id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Facebook;

/// <summary>
/// This is the Facebook payment system. Only enabled for Canvas Builds.
/// </summary>
namespace Purchasing {
	internal class FbCanvasBiller : IBill {
		
		/// <summary>
		/// Multiplier from a USD amount to the user's currency, set by DeserializeUserCurrency and
		/// reset to 1.0 when that parse fails.
		/// </summary>
		double _userCurrencyUSDExchangeInverse;
		/// <summary>
		/// Stored by Init and invoked from FormatCallbackData when the last product reply arrives.
		/// </summary>
		Action<BillerState, Dictionary<string, string>> initCallback;
		/// <summary>
		/// ISO code from the currency request; empty until a reply parses, and set back to empty
		/// when parsing fails.
		/// </summary>
		string _userCurrency = string.Empty;
		/// <summary>
		/// Collects one entry per product reply, failed ones included, so its count can be compared
		/// with _productsSentAway.
		/// </summary>
		List<FbProduct> _products = new List<FbProduct>();
		readonly Dictionary<string, CurrencyData> currencyDataTable = new Dictionary<string, CurrencyData>();
		/// <summary>
		/// Number of product requests issued; the completion check in GetProduct compares the list
		/// length against it.
		/// </summary>
		int _productsSentAway;

		public FbCanvasBiller () {
		}

		public void Init (List<ProductDefinition> products, Action<BillerState, Dictionary<string, string>> callback) {
			// The symbol table is filled first so it is ready before any price is formatted.
			SetupCurrencyData();
			// Products are requested only inside the currency callback, so the exchange rate is in
			// place before CalculateLocalPrice runs.
			GetUserCurrency( () => { GetProducts(products); } );
			initCallback = callback;
		}

		public void Purchase (string productId, OnPurchased callback) {
			FacebookDelegate callback2 = ( FBResult result ) => { OnPurchased( result, callback ); };
			// Opens the Canvas pay dialog for one unit of the converted product id; the reply goes
			// to OnPurchased with the caller's callback captured.
			FB.Canvas.Pay( FbProductConverter.Transmute(productId), "purchaseitem", 1, null, null, null, null, null, callback2 );
		}

		void OnPurchased (FBResult result, OnPurchased callback) {
			string paymentID;
			// Success needs both an empty error and a reply with a payment_id; the parsed id is
			// not passed on, and the receipt argument stays empty.
			if (string.IsNullOrEmpty (result.Error) && DeserializePaymentResponse(result.Text, out paymentID) ) {
				if (callback != null) {
					callback (PurchaseResult.Succeeded, string.Empty, string.Empty);
				}
			} else {
				if (callback != null) {
					// The failure message joins the SDK error and the raw reply text with a space.
					callback (PurchaseResult.Failed, string.Empty, result.Error + " " + result.Text);
				}
			}
		}
		
		public string GetCurrencyCode () {
			return _userCurrency;
		}
		
		public List<string> DurablePurchases () {
			// No durable purchases are recorded by this biller, so callers get a new empty list
			// each time.
			return new List<string>();
		}
		
		
		void GetUserCurrency ( Action callback ){
			FacebookDelegate callback2 = ( FBResult response ) => {
				if ( string.IsNullOrEmpty (response.Error) && DeserializeUserCurrency( response.Text ) ) {
					Debug.Log("Have user currency "+_userCurrency+" "+_userCurrencyUSDExchangeInverse);
				} else {
					Debug.Log("Error retrieving user currency");
				}
				// Runs whether or not the currency parsed, so product loading goes ahead with
				// whatever rate is currently set.
				if (callback != null) {
					callback();
				}
			};
			// Asks the Facebook API for the current user's currency field, with no extra
			// parameters.
			FB.API( "/me/?fields=currency", HttpMethod.GET, callback2, (Dictionary<string, string>)null ); 
		}
		
		void GetProducts (List<ProductDefinition> products) {
			// Set before any request goes out so the count is in place when replies come back;
			// with an empty list no request is sent and FormatCallbackData is not reached.
			_productsSentAway = products.Count;
			for (int i=0; i < products.Count; i++) {
				// Each product is fetched under its converted Facebook id, while the local id is
				// kept for the result map.
				GetProduct(FbProductConverter.Transmute(products[i].id), products[i].id);
			}			
		}
		
		void GetProduct( string fbId, string localId ){	
			Debug.Log("getting product "+localId+" "+fbId);
			FacebookDelegate callback = 
				( FBResult data ) => {
					Debug.Log("returned product "+localId+" "+data.Error);
					FbProduct plox = new FbProduct();
					// On a failed fetch or parse, plox stays a default struct with null ids and
					// price, and it is still added below.
					if ( string.IsNullOrEmpty(data.Error) && DeserializeProduct( data.Text, out plox ) ) {
						plox.id = fbId;
						plox.originalId = localId;
						plox.localisedPrice = CalculateLocalPrice( plox );
					}
					// Adding every reply, good or bad, is what lets the count reach
					// _productsSentAway.
					_products.Add( plox );
					Debug.Log("products: "+_products.Count+" sent away: "+ _productsSentAway);
					// Only the reply that makes the counts equal triggers formatting and the init
					// callback.
					if (_products.Count == (_productsSentAway) ) {
						FormatCallbackData();
					}
				};
			FB.API( fbId, HttpMethod.GET, callback, (Dictionary<string, string>)null );
		}
		
		/// <summary>
		/// Converts the USD list price into the user's currency: 0.99 USD at a rate of 1.3 with
		/// user currency AUD gives 1.287, formatted as $1.29.
		/// </summary>
		string CalculateLocalPrice( FbProduct product ) {
			double basePrice;
			if ( product.prices.TryGetValue("USD", out basePrice ) ) {
				Debug.Log("pricing " + product.originalId +" "+ FormatPrice(basePrice * _userCurrencyUSDExchangeInverse, _userCurrency));
				return FormatPrice(basePrice * _userCurrencyUSDExchangeInverse, _userCurrency);
			} else {
				// A product with no USD price gets a dash, which is non-empty and so still appears
				// in the init result.
				return "-";
			}
		}
		
		void FormatCallbackData () {
			Debug.Log("Formatting callback yo");
			Dictionary<string, string> data = new Dictionary<string, string>();
			for (int i = 0; i < _products.Count; i++) {
				// Skips products whose fetch failed, since their price was never set.
				if(string.IsNullOrEmpty(_products[i].localisedPrice)) continue;
				// Local ids must be distinct, because Dictionary.Add throws on a repeated key.
				data.Add(_products[i].originalId, _products[i].localisedPrice);
			}
			// Ready as long as at least one product has a price string, even if others failed.
			BillerState bs = (data.Count > 0) ? BillerState.Ready : BillerState.Failed;
			Debug.Log("Biller state is " + bs);
			if (initCallback != null) {
				initCallback(bs, data);
			}
		}
		
		string FormatPrice ( double price, string currency ) {
			// Codes missing from the table, including an empty code, fall back to the USD entry.
			CurrencyData data = currencyDataTable.ContainsKey(currency) ? currencyDataTable[currency] : currencyDataTable["USD"];
			// When pre is true the symbol goes before the two-decimal amount, otherwise after it,
			// so SEK 10.5 becomes 10.50kr; the decimal separator follows the current culture
			// because no format provider is passed.
			string format = (data.pre) ? "{0}{1:0.00}" : "{1:0.00}{0}";
			return string.Format(format, data.symbol, price);
		}
		
		bool DeserializeProduct ( string text, out FbProduct product ) {
			try {
				// Expects url at the top level and a price array under data, each item holding
				// currency and amount.
				var object1 = Facebook.MiniJSON.Json.Deserialize (text) as Dictionary<string, object > ;
				
				product = new FbProduct();
				
				product.url = (string) object1 ["url"];
				
				var data1 = ( List<object>)((Dictionary<string, object>)object1 ["data"])[ "price" ];
				product.prices = new Dictionary<string, double>();
				
				foreach (object priceRecord1 in data1) {
					var priceRecord2 = (Dictionary<string, object>)priceRecord1;
					product.prices.Add((string)priceRecord2["currency"], Convert.ToDouble(priceRecord2["amount"]));	
				}
				
				return true;
			} catch (InvalidCastException e) {
				LogException("InvalidCastException", e);
			} catch (KeyNotFoundException e) {
				LogException("KeyNotFoundException", e);
			} catch (NullReferenceException e) {
				LogException("NullReferenceException", e);
			}
			
			// The out parameter must be assigned on the failure path too, so a default product is
			// returned.
			product = new FbProduct();
			return false;
		}

		bool DeserializePaymentResponse( string text, out string paymentID ){
			try {
				var object1 = Facebook.MiniJSON.Json.Deserialize (text) as Dictionary<string, object > ;	
				// A missing key throws and fails the parse, but a present null value converts to
				// an empty string and still counts as success.
				paymentID = Convert.ToString(object1 ["payment_id"]);
				return true; 
			} catch (InvalidCastException e) {
				LogException("InvalidCastException", e);
			} catch (KeyNotFoundException e) {
				LogException("KeyNotFoundException", e);
			} catch (NullReferenceException e) {
				LogException("NullReferenceException", e);
			}
			
			paymentID = string.Empty;
			return false; 
		}
		
		bool DeserializeUserCurrency ( string text ) {
			try {
				var object1 = Facebook.MiniJSON.Json.Deserialize (text) as Dictionary<string, object > ;
				// Expects a currency object holding user_currency and usd_exchange_inverse.
				var object2 = (Dictionary<string, object>) object1 ["currency"];
				_userCurrency = (string) object2 ["user_currency"];
				_userCurrencyUSDExchangeInverse = Convert.ToDouble(object2 ["usd_exchange_inverse"]);
				return true;
			} catch (InvalidCastException e) {
				LogException("InvalidCastException", e);
			} catch (KeyNotFoundException e) {
				LogException("KeyNotFoundException", e);
			} catch (NullReferenceException e) {
				LogException("NullReferenceException", e);
			}
			
			// On failure the code is cleared and the rate set to 1.0, so prices show as plain USD
			// amounts with the dollar sign through the FormatPrice fallback.
			_userCurrency = string.Empty;
			_userCurrencyUSDExchangeInverse = 1.0;
			return false;
		}
		
		void LogException (string type, Exception e) {
			Debug.Log (type);
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
		}
		
		/// <summary>Form balance 'currency' = {'user_currency': x, 'usd_exchange_inverse': y}, where x is currency ISO and y is currency cost=y*1dollar</summary>
		void SetupCurrencyData () {
			// USD must stay in the table because FormatPrice falls back to it; entries without pre
			// default to false, so their symbol follows the amount.
			currencyDataTable[ "USD" ] = new CurrencyData { symbol = "$", pre = true };
			currencyDataTable[ "SGD" ] = new CurrencyData { symbol = "S$", pre = true };
			currencyDataTable[ "RON" ] = new CurrencyData { symbol = "LEU" };
			currencyDataTable[ "EUR" ] = new CurrencyData { symbol = "€", pre = true };
			currencyDataTable[ "TRY" ] = new CurrencyData { symbol = "₺", pre = true };
			currencyDataTable[ "SEK" ] = new CurrencyData { symbol = "kr" };
			currencyDataTable[ "ZAR" ] = new CurrencyData { symbol = "R", pre = true };
			currencyDataTable[ "BHD" ] = new CurrencyData { symbol = "BD", pre = true };
			currencyDataTable[ "HKD" ] = new CurrencyData { symbol = "HK$", pre = true };
			currencyDataTable[ "CHF" ] = new CurrencyData { symbol = "Fr." };
			currencyDataTable[ "NIO" ] = new CurrencyData { symbol = "C$", pre = true };
			currencyDataTable[ "JPY" ] = new CurrencyData { symbol = "¥", pre = true };
			currencyDataTable[ "ISK" ] = new CurrencyData { symbol = "kr" };
			currencyDataTable[ "TWD" ] = new CurrencyData { symbol = "NT$", pre = true };
			currencyDataTable[ "NZD" ] = new CurrencyData { symbol = "NZ$", pre = true };
			currencyDataTable[ "CZK" ] = new CurrencyData { symbol = "Kč", pre = true };
			currencyDataTable[ "AUD" ] = new CurrencyData { symbol = "$", pre = true };
			currencyDataTable[ "THB" ] = new CurrencyData { symbol = "฿", pre = true };
			currencyDataTable[ "BOB" ] = new CurrencyData { symbol = "Bs", pre = true };
			currencyDataTable[ "BRL" ] = new CurrencyData { symbol = "B$", pre = true };
			currencyDataTable[ "MXN" ] = new CurrencyData { symbol = "Mex$", pre = true };
			currencyDataTable[ "ILS" ] = new CurrencyData { symbol = "₪", pre = true };
			currencyDataTable[ "JOD" ] = new CurrencyData { symbol = "JD" };
			currencyDataTable[ "HNL" ] = new CurrencyData { symbol = "L", pre = true };
			currencyDataTable[ "MOP" ] = new CurrencyData { symbol = "MOP$", pre = true };
			currencyDataTable[ "COP" ] = new CurrencyData { symbol = "$", pre = true };
			currencyDataTable[ "UYU" ] = new CurrencyData { symbol = "$U", pre = true };
			currencyDataTable[ "CRC" ] = new CurrencyData { symbol = "₡", pre = true };
			currencyDataTable[ "DKK" ] = new CurrencyData { symbol = "kr" };
			currencyDataTable[ "QAR" ] = new CurrencyData { symbol = "QR" };
			currencyDataTable[ "PYG" ] = new CurrencyData { symbol = "₲", pre = true };
			currencyDataTable[ "EGP" ] = new CurrencyData { symbol = "E£", pre = true };
			currencyDataTable[ "CAD" ] = new CurrencyData { symbol = "C$", pre = true };
			currencyDataTable[ "LVL" ] = new CurrencyData { symbol = "Ls", pre = true };
			currencyDataTable[ "INR" ] = new CurrencyData { symbol = "₹", pre = true };
			currencyDataTable[ "LTL" ] = new CurrencyData { symbol = "Lt" };
			currencyDataTable[ "KRW" ] = new CurrencyData { symbol = "₩", pre = true };
			currencyDataTable[ "GTQ" ] = new CurrencyData { symbol = "Q", pre = true };
			currencyDataTable[ "AED" ] = new CurrencyData { symbol = "AED" };
			currencyDataTable[ "VEF" ] = new CurrencyData { symbol = "Bs.F.", pre = true };
			currencyDataTable[ "SAR" ] = new CurrencyData { symbol = "SR" };
			currencyDataTable[ "NOK" ] = new CurrencyData { symbol = "kr" };
			currencyDataTable[ "UAH" ] = new CurrencyData { symbol = "₴", pre = true };
			currencyDataTable[ "DOP" ] = new CurrencyData { symbol = "RD$", pre = true };
			currencyDataTable[ "CNY" ] = new CurrencyData { symbol = "¥", pre = true };
			currencyDataTable[ "BGN" ] = new CurrencyData { symbol = "lev" };
			currencyDataTable[ "ARS" ] = new CurrencyData { symbol = "$", pre = true };
			currencyDataTable[ "PLN" ] = new CurrencyData { symbol = "zł" };
			currencyDataTable[ "GBP" ] = new CurrencyData { symbol = "£", pre = true };
			currencyDataTable[ "PEN" ] = new CurrencyData { symbol = "S/." };
			currencyDataTable[ "PHP" ] = new CurrencyData { symbol = "PhP" };
			currencyDataTable[ "VND" ] = new CurrencyData { symbol = "₫" };
			currencyDataTable[ "RUB" ] = new CurrencyData { symbol = "pyб" };
			currencyDataTable[ "RSD" ] = new CurrencyData { symbol = "RSD" };
			currencyDataTable[ "HUF" ] = new CurrencyData { symbol = "Ft" };
			currencyDataTable[ "MYR" ] = new CurrencyData { symbol = "RM", pre = true };
			currencyDataTable[ "CLP" ] = new CurrencyData { symbol = "$", pre = true };
			currencyDataTable[ "HRK" ] = new CurrencyData { symbol = "kn" };
			currencyDataTable[ "IDR" ] = new CurrencyData { symbol = "Rp", pre = true };
		}
		
		//e.g.  {"price":[{"currency":"AUD","amount":0.99},{"currency":"CAD","amount":0.98}
		struct FbProduct {
			/// <summary>
			/// Converted Facebook id, set only when the fetch parsed.
			/// </summary>
			public string id; 
			public string url;
			/// <summary>
			/// Price per currency code; null when the fetch or parse failed.
			/// </summary>
			public Dictionary<string, double> prices;
			/// <summary>
			/// Display price from CalculateLocalPrice; null for failed fetches and a dash when no
			/// USD price exists.
			/// </summary>
			public string localisedPrice;
			/// <summary>
			/// The caller's product id, used as the key in the init result.
			/// </summary>
			public string originalId;
		}
		
		/// <summary>
		/// Display data for one currency: its symbol and whether that symbol precedes the amount.
		/// </summary>
		struct CurrencyData {
			public string symbol;
			public bool pre;
		}

	}
}
