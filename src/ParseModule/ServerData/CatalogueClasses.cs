/*
 * Typed views over server classes: three catalogue rows, an asset bundle manifest row and the
 * start-up announcement. Query results are decoded into these classes. Each class names its server
 * class with ParseClassName, and each property names its stored field with ParseFieldName. The
 * string handed to GetProperty is the C# property name, which Parse maps to the stored field
 * through that attribute. No property has a setter. AnnouncementDownloader, for one, copies an
 * Announcement's fields into its local form.
 */
using System;
using System.Collections.Generic;
using Parse;

namespace ParseModule.ServerData
{
    /// <summary>
    /// Catalogue row for a product bought again and again (acorns, hints, moves), with per-store prices and an optional sale.
    /// </summary>
    [ParseClassName("ConsumableProduct")]
    public class ConsumableProduct : ParseObject
    {
        /// <summary>
        /// Parse creates instances of a registered subclass through a public parameterless
        /// constructor when it decodes query results, so this constructor must keep that shape.
        /// </summary>
        public ConsumableProduct() { }

        [ParseFieldName("productId")]
        public string ProductId
        {
            // The argument is the property name, not the stored field name; Parse reaches
            // productId through the attribute above, so this string must be renamed together with
            // the property.
            get { return GetProperty<string>("ProductId"); }
        }

        [ParseFieldName("secondaryId")]
        public string SecondaryId
        {
            get { return GetProperty<string>("SecondaryId"); }
        }

        [ParseFieldName("name")]
        public string Name
        {
            get { return GetProperty<string>("Name"); }
        }

        [ParseFieldName("prices")]
        public IList<string> Prices
        {
            // Prices come back as strings rather than numbers, so any arithmetic on them needs a
            // parse first.
            get { return GetProperty<IList<string>>("Prices"); }
        }

        [ParseFieldName("stores")]
        public IList<string> Stores
        {
            get { return GetProperty<IList<string>>("Stores"); }
        }

        [ParseFieldName("amount")]
        public int Amount
        {
            get { return GetProperty<int>("Amount"); }
        }

        [ParseFieldName("displayMode")]
        public string DisplayMode
        {
            get { return GetProperty<string>("DisplayMode"); }
        }

        [ParseFieldName("priceScale")]
        public float PriceScale
        {
            get { return GetProperty<float>("PriceScale"); }
        }

        [ParseFieldName("saleEndDate")]
        public DateTime SaleEndDate
        {
            get { return GetProperty<DateTime>("SaleEndDate"); }
        }
    }

    /// <summary>
    /// Catalogue row for a bundle of other products, sold on some days of the week.
    /// </summary>
    [ParseClassName("CompositeProduct")]
    public class CompositeProduct : ParseObject
    {
        /// <summary>
        /// The first five fields match ConsumableProduct by name and type, but the two classes
        /// share no base type beyond ParseObject, so code reading both must handle each type on its
        /// own.
        /// </summary>
        public CompositeProduct() { }

        [ParseFieldName("productId")]
        public string ProductId
        {
            get { return GetProperty<string>("ProductId"); }
        }

        [ParseFieldName("secondaryId")]
        public string SecondaryId
        {
            get { return GetProperty<string>("SecondaryId"); }
        }

        [ParseFieldName("name")]
        public string Name
        {
            get { return GetProperty<string>("Name"); }
        }

        [ParseFieldName("prices")]
        public IList<string> Prices
        {
            get { return GetProperty<IList<string>>("Prices"); }
        }

        [ParseFieldName("stores")]
        public IList<string> Stores
        {
            get { return GetProperty<IList<string>>("Stores"); }
        }

        [ParseFieldName("contents")]
        public IList<string> Contents
        {
            get { return GetProperty<IList<string>>("Contents"); }
        }

        /// <summary>
        /// SaleDays are plain ints; this class fixes no mapping from them to weekdays.
        /// </summary>
        [ParseFieldName("saleDays")]
        public IList<int> SaleDays
        {
            get { return GetProperty<IList<int>>("SaleDays"); }
        }

        [ParseFieldName("expiration")]
        public IList<string> Expiration
        {
            get { return GetProperty<IList<string>>("Expiration"); }
        }
    }

    /// <summary>
    /// Catalogue row for an animal of the bestiary, with its rarity, its path and what unlocks it.
    /// </summary>
    [ParseClassName("AnimalProduct")]
    public class AnimalProduct : ParseObject
    {
        public AnimalProduct() { }

        [ParseFieldName("productId")]
        public string ProductId
        {
            get { return GetProperty<string>("ProductId"); }
        }

        [ParseFieldName("secondaryId")]
        public string SecondaryId
        {
            get { return GetProperty<string>("SecondaryId"); }
        }

        [ParseFieldName("name")]
        public string Name
        {
            get { return GetProperty<string>("Name"); }
        }

        [ParseFieldName("prices")]
        public IList<string> Prices
        {
            get { return GetProperty<IList<string>>("Prices"); }
        }

        [ParseFieldName("stores")]
        public IList<string> Stores
        {
            get { return GetProperty<IList<string>>("Stores"); }
        }

        /// <summary>
        /// UniqueId is an int kept apart from the string ProductId, so an animal carries two
        /// identifiers, and a lookup must use the one its table was keyed on.
        /// </summary>
        [ParseFieldName("uniqueId")]
        public int UniqueId
        {
            get { return GetProperty<int>("UniqueId"); }
        }

        /// <summary>
        /// Rarity and Path come back as plain ints; no enum in this class names their values.
        /// </summary>
        [ParseFieldName("rarity")]
        public int Rarity
        {
            get { return GetProperty<int>("Rarity"); }
        }

        [ParseFieldName("path")]
        public int Path
        {
            get { return GetProperty<int>("Path"); }
        }

        [ParseFieldName("showOnSpecialPage")]
        public bool ShowOnSpecialPage
        {
            get { return GetProperty<bool>("ShowOnSpecialPage"); }
        }

        /// <summary>
        /// The conditions are strings whose syntax this class does not check.
        /// </summary>
        [ParseFieldName("unlockConditions")]
        public IList<string> UnlockConditions
        {
            get { return GetProperty<IList<string>>("UnlockConditions"); }
        }
    }

    /// <summary>
    /// Manifest row for a downloadable asset bundle: what triggers it, what it depends on and where it is served.
    /// </summary>
    [ParseClassName("AssetMetaData")]
    public class AssetMetaData : ParseObject
    {
        public AssetMetaData() { }

        [ParseFieldName("name")]
        public string Name
        {
            get { return GetProperty<string>("Name"); }
        }

        [ParseFieldName("updateNote")]
        public string UpdateNote
        {
            get { return GetProperty<string>("UpdateNote"); }
        }

        [ParseFieldName("description")]
        public string Description
        {
            get { return GetProperty<string>("Description"); }
        }

        [ParseFieldName("softTrigger")]
        public IList<string> SoftTrigger
        {
            get { return GetProperty<IList<string>>("SoftTrigger"); }
        }

        [ParseFieldName("hardTrigger")]
        public IList<string> HardTrigger
        {
            get { return GetProperty<IList<string>>("HardTrigger"); }
        }

        [ParseFieldName("productId")]
        public string ProductId
        {
            get { return GetProperty<string>("ProductId"); }
        }

        [ParseFieldName("dependencies")]
        public IList<string> Dependencies
        {
            get { return GetProperty<IList<string>>("Dependencies"); }
        }

        [ParseFieldName("category")]
        public string Category
        {
            get { return GetProperty<string>("Category"); }
        }

        /// <summary>
        /// URL is stored per bundle, apart from Config.FileServerPrefix, which holds the file
        /// server address before the platform folder.
        /// </summary>
        [ParseFieldName("url")]
        public string URL
        {
            get { return GetProperty<string>("URL"); }
        }

        /// <summary>
        /// Platforms is a list here, while Announcement keeps its platforms in a single string.
        /// </summary>
        [ParseFieldName("platforms")]
        public IList<string> Platforms
        {
            get { return GetProperty<IList<string>>("Platforms"); }
        }
    }

    /// <summary>
    /// A message shown once at start-up, chosen by priority for the current platform.
    /// </summary>
    [ParseClassName("Announcement")]
    public class Announcement : ParseObject
    {
        /// <summary>
        /// The ObjectId inherited from ParseObject, not a field of its own, is what
        /// AnnouncementDownloader adds to the seen list it sends with each later fetch.
        /// </summary>
        public Announcement() { }

        [ParseFieldName("priority")]
        public int Priority
        {
            get { return GetProperty<int>("Priority"); }
        }

        /// <summary>
        /// Platforms is one string, not a list; AnnouncementDownloader wraps it in a one-element
        /// list for LocalData.Announcement, so several platforms written into this value stay
        /// joined in that single entry.
        /// </summary>
        [ParseFieldName("platforms")]
        public string Platforms
        {
            get { return GetProperty<string>("Platforms"); }
        }

        [ParseFieldName("title")]
        public string Title
        {
            get { return GetProperty<string>("Title"); }
        }

        [ParseFieldName("textInfo")]
        public string TextInfo
        {
            get { return GetProperty<string>("TextInfo"); }
        }

        [ParseFieldName("url")]
        public string Url
        {
            get { return GetProperty<string>("Url"); }
        }

        /// <summary>
        /// Unit and Amount are passed on unchanged to LocalData.Announcement.
        /// </summary>
        [ParseFieldName("unit")]
        public string Unit
        {
            get { return GetProperty<string>("Unit"); }
        }

        [ParseFieldName("amount")]
        public int Amount
        {
            get { return GetProperty<int>("Amount"); }
        }
    }
}
