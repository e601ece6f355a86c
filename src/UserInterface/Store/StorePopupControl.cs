using System.Collections.Generic;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.ProductSlide;

namespace UserInterface.Store
{
    /// <summary>
    /// Builds the store's tiles from its StorePopup when it opens, deals first, and keeps the
    /// acorn balance up to date.
    /// </summary>
    public class StorePopupControl : AnimatedPopupControl
    {
        private const string _SLIDE_RESOURCE = "ProductSlide";

        [SerializeField]
        private Transform _slideContainer;
        [SerializeField]
        private Text _balance;

        public override void BeginPopup()
        {
            base.BeginPopup();

            StorePopup popup = GetPopup<StorePopup>();
            if (popup == null)
            {
                return;
            }

            List<GroupedProduct> deals = popup.GetDeals();
            for (int i = 0; i < deals.Count; i++)
            {
                // A deal is bought in its own currency, whatever the store's.
                SpawnSlide(deals[i], deals[i].GetDefaultCurrency(), popup.Data.type);
            }

            List<StoreProduct> products = popup.Data.products;
            for (int i = 0; i < products.Count; i++)
            {
                if (products[i] != null)
                {
                    SpawnSlide(products[i], popup.Data.currency, popup.Data.type);
                }
            }
        }

        private void SpawnSlide(StoreProduct product, Currency currency, StoreType type)
        {
            ProductSlideControl prefab = Resources.Load<ProductSlideControl>(_SLIDE_RESOURCE);
            if (prefab == null)
            {
                Debug.LogError("Could not find product slide in resources!");
                return;
            }

            ProductSlideControl slide = Instantiate(prefab);
            // Named after its product, so the tiles of one store can be told apart.
            slide.name = product.id;
            slide.transform.SetParent(_slideContainer, false);
            slide.SetData(new ProductSlideData { product = product, currency = currency, type = type });
        }

        private void Update()
        {
            _balance.text = Bank.Gold.ToString();
        }
    }
}
