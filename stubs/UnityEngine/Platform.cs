// Stand-in for the Unity engine's web requests (WWW: file:// only, nothing else answers here; Ping: nothing answers), asset bundles (plain text lists), Social (never signed in) and Unity IAP (every purchase unpaid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A web request. file:// addresses read the file; any other address fails, as this machine has no internet.
    /// </summary>
    public class WWW : IDisposable
    {
        private AssetBundle _bundle;

        public string url { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public int bytesDownloaded
        {
            get { return bytes.Length; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return error == null ? new Texture2D() { name = Path.GetFileName(url) } : null; }
        }

        public AssetBundle assetBundle
        {
            get { return _bundle ?? (_bundle = error == null ? AssetBundle.LoadFromMemory(bytes) : null); }
        }

        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
            }
            else error = "Cannot resolve destination host";
            isDone = true;
        }

        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A ping to an address. Nothing answers on this host, as it has no network: isDone stays
    /// false and time stays -1.
    /// </summary>
    public sealed class Ping
    {
        public Ping(string address)
        {
        }

        public bool isDone
        {
            get { return false; }
        }

        public int time
        {
            get { return -1; }
        }

        public void DestroyPing()
        {
        }
    }

    public class WWWForm
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            _fields[fieldName] = value;
        }

        public void AddField(string fieldName, int i)
        {
            _fields[fieldName] = i.ToString();
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            _fields[fieldName] = fileName;
        }
    }

    /// <summary>
    /// An asset bundle: a plain text list of "assetName = resource/path" lines; its assets load like resources.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string> _assets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _order = new List<string>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) return null;
            AssetBundle bundle = new AssetBundle();
            foreach (string raw in Encoding.UTF8.GetString(binary).Replace("\r", "").Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("//") || eq < 0) continue;
                string name = line.Substring(0, eq).Trim();
                bundle._assets[name] = line.Substring(eq + 1).Trim();
                bundle._order.Add(name);
            }
            return bundle;
        }

        public string[] GetAllAssetNames()
        {
            return _order.ToArray();
        }

        public bool Contains(string name)
        {
            return _assets.ContainsKey(name);
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            string path;
            if (_destroyed || !_assets.TryGetValue(name, out path)) return null;
            Object asset = Resources.Load(path, type);
            if (asset == null && type == typeof(Object)) asset = Resources.Blank(BlankType(path), name);
            return asset;
        }

        /// <summary>The kind of blank asset a bundled path stands for: sound files (.wav, .mp3, .ogg) are clips, anything else a sprite.</summary>
        private static Type BlankType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".wav":
                case ".mp3":
                case ".ogg":
                    return typeof(AudioClip);
                default:
                    return typeof(Sprite);
            }
        }

        public Object[] LoadAllAssets()
        {
            return _order.Select(n => LoadAsset(n)).Where(a => a != null).ToArray();
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest { asset = LoadAsset(name) };
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest { asset = LoadAsset<T>(name) };
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            Object[] all = LoadAllAssets();
            return new AssetBundleRequest { asset = all.FirstOrDefault(), allAssets = all };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; } = new Object[0];
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }

    /// <summary>The engine's own social platform: no game service runs on this host, so the user never signs in.</summary>
    internal class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public Texture2D image { get { return null; } }
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(new IAchievement[0]);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform _active = new LocalPlatform();

        public static ISocialPlatform Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public static ILocalUser localUser
        {
            get { return _active.localUser; }
        }

        public static void ShowAchievementsUI()
        {
            _active.ShowAchievementsUI();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            _active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            _active.LoadAchievements(callback);
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    using UnityEngine.Purchasing.Extension;

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    /// <summary>What the store says of a product; no store answers here, so prices are empty.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; } = true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> _products = new List<Product>();

        public Product[] all
        {
            get { return _products.ToArray(); }
        }

        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    /// <summary>
    /// The store: initialises with the products it is given and answers every purchase unpaid (OnPurchaseFailed).
    /// Only a test may approve a purchase, through ApproveNextPurchase.
    /// </summary>
    public static class UnityPurchasing
    {
        private static bool _approveNext;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (ProductDefinition d in builder._products)
                store.products._products.Add(new Product { definition = d });
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests: the next purchase is paid.</summary>
        public static void ApproveNextPurchase()
        {
            _approveNext = true;
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener)
            {
                _listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (_approveNext)
                {
                    _approveNext = false;
                    product.receipt = "test-receipt";
                    _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    return;
                }
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
