/*
 * Fills one store product slide from ProductSlideData: the name and price labels, the product's
 * store icon, and a sale, popular or best-value badge, all parented under this object. The data's
 * currency picks the large or small name, and fiat or advertisement products use the large price
 * container. Update polls the product every frame until it reads as consumed, and then
 * SetButtonPurchased greys out and disables the button and shows the owned text. PurchaseProduct
 * sends the stored product to Purchasing.Store.
 */
using I2.Loc;
using Purchasing;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface.ProductSlide
{
	public class ProductSlideControl : MonoBehaviour
	{
		private const string POPULAR_RESOURCE = "StoreIcons/Popular";
		private const string BESTVALUE_RESOURCE = "StoreIcons/BestValue";

		[Header("Name")]
		[SerializeField]
		private Text _name;
		[SerializeField]
		private Text _smallName;

		[Header("Price")]
		[SerializeField]
		private Text _price;
		[SerializeField]
		private Text _priceSmall;
		[SerializeField]
		private GameObject _priceContainer;
		[SerializeField]
		private GameObject _priceSmallContainer;

		[Header("Button")]
		[SerializeField]
		private Button _button;
		
		private ProductSlideData _data;

		private GameObject _iconResource;
		private GameObject _iconSpawn;

		/// <summary>
		/// Once true, Update stops polling IsConsumed.
		/// </summary>
		private bool _usingConsumedUi = false;

		public virtual void SetData(ProductSlideData data)
		{
			_data = data;
			// Set names
			var label = data.product.GetDisplayName();
			_name.text = label;
			_smallName.text = label;

			// Set icons
			_iconResource = data.product.GetStoreIcon();
			if (_iconResource != null)
			{
				_iconSpawn = Instantiate(_iconResource);
				if (_iconSpawn != null)
				{
					_iconSpawn.transform.SetParent(transform, false);
				}
			}

			SpawnMiscIcon(data);

			// Set prices and larger names
			var usingFiat = data.currency == Currency.Fiat;
			UseLargeText(usingFiat);

			label = data.product.GetPrice();
			_price.text = label;
			_priceSmall.text = label;

			// Fiat, or a product whose default currency is advertisement, uses the large price
			// container; other currencies use the small one.
			UseFiatPrice(usingFiat || data.product.GetDefaultCurrency() == Currency.Advertisment);

			if (data.product.IsConsumed())
			{
				SetButtonPurchased();
			}
			_productSlideData = data;
		}

		private void SpawnMiscIcon(ProductSlideData data)
		{
			GameObject prefab;

			var isAcornProd = data.product is AcornProduct;
			// A sale badge takes priority over popular or best value; products that are neither
			// spawn no badge.
			if (data.product.OnSale())
			{
				string saleResource = isAcornProd ? "StoreIcons/SaleAcorns" : "StoreIcons/SaleVirtual";
				prefab = Resources.Load<GameObject>(saleResource);
			}
			else
			{
				switch (data.product.displayStatus)
				{
				case ProductDisplayStatus.Popular:
					prefab = Resources.Load<GameObject>(POPULAR_RESOURCE);
					break;
				case ProductDisplayStatus.BestValue:
					prefab = Resources.Load<GameObject>(BESTVALUE_RESOURCE);
					break;
				default:
					return;
				}
			}

			if (prefab == null)
			{
				return;
			}
			var badgeInstance = Instantiate(prefab);
			if (badgeInstance != null)
			{
				badgeInstance.transform.SetParent(transform, false);
				if (data.product.OnSale())
				{
					var badge = badgeInstance.GetComponent<SaleBadge>();
					// Acorn sales add acorns and other sales cut the price: a priceScale of 1.5
					// gives 0.5 for acorns, and a priceScale of 0.8 gives 0.2 otherwise.
					float saleAmt = isAcornProd ? data.product.priceScale - 1f : 1f - data.product.priceScale;
					// A default end date gives TimeSpan.Zero, which SaleBadge shows as the big
					// label without a countdown.
					TimeSpan timeSpan = data.product.saleEndDate == default(DateTime) ? TimeSpan.Zero : data.product.saleEndDate - DateTime.UtcNow;
					badge.Init(timeSpan, saleAmt);
				}
			}
		}

		private void UseLargeText(bool largeText)
		{
			_name.gameObject.SetActive(largeText);
			_smallName.gameObject.SetActive(!largeText);
		}

		private void UseFiatPrice(bool isFiat)
		{
			_priceContainer.SetActive(isFiat);
			_priceSmallContainer.SetActive(!isFiat);
		}

		public void PurchaseProduct()
		{
			Purchasing.Store.Purchase(_productSlideData.product, (result, receipt) => Debug.Log("Purchase Complete: " + result));
		}

		private void Update()
		{
			if (_usingConsumedUi) return;

			if (_data.product.IsConsumed())
			{
				SetButtonPurchased();
			}
		}

		public void SetButtonPurchased()
		{
			_usingConsumedUi = true;
			_button.interactable = false;
			_button.image.color = new Color(0.72f, 0.72f, 0.72f, 1f);
			// Switches to the large price label so the owned text takes its place.
			UseFiatPrice(true);
			_price.text = ScriptLocalization.Get("BSTORE_OwnedItem");
		}
		private ProductSlideData _productSlideData;
	}
}
