/*
 * Loads the product catalogue at start-up. FetchCatalogue chains four server calls, one per
 * product class, fills a ProductCatalogue and hands it back, or hands back null at the first
 * failure. CheckProductRefresh saves a fetched catalogue to disk; when the fetch fails it falls
 * back to the saved file, then to the copy in Resources. Populate then sets the four public lists.
 * The lists stay null until CheckProductRefresh has populated them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule
{
    /// <summary>
    /// The product catalogue: the server's four product classes, kept on disk once fetched. When
    /// the server does not answer, the saved copy is used, or else the catalogue shipped in
    /// Resources.
    /// </summary>
    public static class ProductController
    {
        /// <summary>
        /// One name serves both the disk file and the Resources asset, so the saved copy and the
        /// shipped copy are read with the same deserialization.
        /// </summary>
        private const string _CATALOGUE_FILE = "ProductCatalogue";

        public static List<LocalData.DurableProduct> DurableProducts { get; private set; }
        public static List<LocalData.ConsumableProduct> ConsumableProducts { get; private set; }
        public static List<LocalData.CompositeProduct> CompositeProducts { get; private set; }
        public static List<LocalData.AnimalProduct> AnimalProducts { get; private set; }

        /// <summary>
        /// Fetches the catalogue from the server and saves it, then fills the four lists and calls
        /// back; when the fetch fails, the saved catalogue is used, or else the shipped one.
        /// </summary>
        public static void CheckProductRefresh(Action callback)
        {
            if (Log.Validate(Log.Type.Server, Log.Verbosity.Entry))
                Debug.Log("ProductController - CheckProductRefresh()");

            FetchCatalogue(fetched =>
            {
                // The saved file is overwritten only after a complete fetch, so a failed fetch
                // never replaces a good saved copy.
                if (fetched != null)
                {
                    // The catalogue is written before Populate, so the next start-up can fall back
                    // to this copy if the server does not answer then.
                    FileIO.WriteToDisk(FileIO.Serialize(fetched), _CATALOGUE_FILE);
                    Populate(fetched);
                }
                else
                {
                    ProductCatalogue saved = RetrieveSavedCatalogue();
                    if (Log.Validate(Log.Type.Server, Log.Verbosity.Warning))
                        Debug.LogWarning("ProductController - CheckProductRefresh() - Fetch failed, using the " + (saved != null ? "saved" : "shipped") + " catalogue.");
                    // The order is saved, then shipped. With no saved file, the shipped catalogue
                    // is used even if it is empty.
                    Populate(saved ?? RetrieveShippedCatalogue());
                }

                // The callback runs on both paths, and only after the four lists are set. Callers
                // can therefore read them inside it.
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// Fetches the four product classes one after another; the callback gets null as soon as
        /// one fetch fails.
        /// </summary>
        private static void FetchCatalogue(Action<ProductCatalogue> callback)
        {
            // The nested callbacks share this one catalogue. Each step fills one field before it
            // starts the next call, so the calls run strictly in order: durable, consumable,
            // composite, animal.
            ProductCatalogue catalogue = new ProductCatalogue();
            Server.CloudCall("FetchProducts", ClassParams("DurableProduct"), (ServerResult<IList<ServerData.DurableProduct>> durable) =>
            {
                if (!durable.isSuccessful)
                {
                    // Partial results are dropped. For example, if the composite call fails, the
                    // durable and consumable lists already converted are discarded and the caller
                    // gets only null.
                    callback(null);
                    return;
                }
                catalogue.durable = Convert(durable.payload, p => new LocalData.DurableProduct().Populate(p));
                Server.CloudCall("FetchProducts", ClassParams("ConsumableProduct"), (ServerResult<IList<ServerData.ConsumableProduct>> consumable) =>
                {
                    if (!consumable.isSuccessful)
                    {
                        callback(null);
                        return;
                    }
                    catalogue.consumable = Convert(consumable.payload, p => new LocalData.ConsumableProduct().Populate(p));
                    Server.CloudCall("FetchProducts", ClassParams("CompositeProduct"), (ServerResult<IList<ServerData.CompositeProduct>> composite) =>
                    {
                        if (!composite.isSuccessful)
                        {
                            callback(null);
                            return;
                        }
                        catalogue.composite = Convert(composite.payload, p => new LocalData.CompositeProduct().Populate(p));
                        Server.CloudCall("FetchProducts", ClassParams("AnimalProduct"), (ServerResult<IList<ServerData.AnimalProduct>> animal) =>
                        {
                            if (!animal.isSuccessful)
                            {
                                callback(null);
                                return;
                            }
                            catalogue.animal = Convert(animal.payload, p => new LocalData.AnimalProduct().Populate(p));
                            callback(catalogue);
                        });
                    });
                });
            });
        }

        private static IDictionary<string, object> ClassParams(string className)
        {
            // The same cloud function, FetchProducts, serves all four classes. The "Class"
            // parameter selects which one it returns.
            return new Dictionary<string, object> { { "Class", className } };
        }

        private static List<TLocal> Convert<TServer, TLocal>(IList<TServer> serverProducts, Func<TServer, TLocal> populate)
        {
            List<TLocal> products = new List<TLocal>();
            // A successful call with a null payload gives an empty list rather than failing the
            // whole fetch.
            if (serverProducts == null)
                return products;
            for (int i = 0; i < serverProducts.Count; i++)
            {
                products.Add(populate(serverProducts[i]));
            }
            return products;
        }

        private static ProductCatalogue RetrieveSavedCatalogue()
        {
            return FileIO.FileExists(_CATALOGUE_FILE) ? FileIO.Deserialize<ProductCatalogue>(FileIO.ReadFromDisk<string>(_CATALOGUE_FILE)) : null;
        }

        /// <summary>
        /// The catalogue that ships with the build; an empty one when the resource is missing.
        /// </summary>
        private static ProductCatalogue RetrieveShippedCatalogue()
        {
            TextAsset shipped = Resources.Load<TextAsset>(_CATALOGUE_FILE);
            // A missing resource gives a catalogue whose four fields are null. Populate turns
            // those into empty lists.
            return shipped != null ? FileIO.Deserialize<ProductCatalogue>(shipped.text) : new ProductCatalogue();
        }

        private static void Populate(ProductCatalogue catalogue)
        {
            // A null field, such as one from an empty catalogue or from a file without one of the
            // classes, becomes an empty list. Callers can then iterate every list without a null
            // check.
            DurableProducts = catalogue.durable ?? new List<LocalData.DurableProduct>();
            ConsumableProducts = catalogue.consumable ?? new List<LocalData.ConsumableProduct>();
            CompositeProducts = catalogue.composite ?? new List<LocalData.CompositeProduct>();
            AnimalProducts = catalogue.animal ?? new List<LocalData.AnimalProduct>();
        }

        /// <summary>
        /// The four product lists, as saved on disk and shipped in Resources.
        /// </summary>
        private class ProductCatalogue
        {
            public List<LocalData.DurableProduct> durable;
            public List<LocalData.ConsumableProduct> consumable;
            public List<LocalData.CompositeProduct> composite;
            public List<LocalData.AnimalProduct> animal;
        }
    }
}
