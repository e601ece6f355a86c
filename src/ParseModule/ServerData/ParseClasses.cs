/*
 * Defines the Parse classes that mirror the player's saved data and the store catalog on the
 * server. Each property reads and writes through ParseObject's GetProperty and SetProperty, and
 * its ParseFieldName attribute names the key stored on the server. User is the root: Populate
 * copies its identity fields from a LocalData.User, then fills the nested Social, GameState,
 * Wallet and Support objects, reusing any already attached and creating the rest. The child
 * Populate methods swap null local lists for empty ones and return this, so each call can sit
 * inside an assignment. Of the catalog classes, only DurableProduct can be filled from local data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;

namespace ParseModule.ServerData
{
    /// <summary>
    /// Mapped to Parse's built-in user class, so the username and password travel with the account
    /// while the game data lives in the child objects referenced below.
    /// </summary>
    [ParseClassName("_User")]
    public class User : ParseUser
    {
        /// <summary>
        /// Parse needs a public parameterless constructor on registered subclasses so it can create
        /// instances when it loads them from the server.
        /// </summary>
        public User() { }

        /// <summary>
        /// Copies only the five identity fields, with no null fallbacks and no child objects; Email
        /// stays unset, and a null SocialNetworkId is stored as null, whereas Populate would store
        /// an empty string.
        /// </summary>
        public User(LocalData.User localUser)
        {
            Username = localUser.Username;
            Password = localUser.Password;
            SocialNetworkId = localUser.SocialNetworkId;
            GameServiceId = localUser.GameServiceId;
            ModifiedAt = localUser.ModifiedAt;
        }

        /// <summary>
        /// The string given to GetProperty and SetProperty is the C# property name, which the SDK
        /// maps to the key in ParseFieldName, so renaming a property means changing those strings
        /// too, here and in every property below.
        /// </summary>
        [ParseFieldName("socialNetworkId")]
        public string SocialNetworkId
        {
            get { return GetProperty<string>("SocialNetworkId"); }
            set { SetProperty<string>(value, "SocialNetworkId"); }
        }

        [ParseFieldName("gameServiceId")]
        public string GameServiceId
        {
            get { return GetProperty<string>("GameServiceId"); }
            set { SetProperty<string>(value, "GameServiceId"); }
        }

        /// <summary>
        /// Copied from the local user by both the constructor and Populate, so it carries whatever
        /// time the local data holds.
        /// </summary>
        [ParseFieldName("modifiedAt")]
        public DateTime ModifiedAt
        {
            get { return GetProperty<DateTime>("ModifiedAt"); }
            set { SetProperty<DateTime>(value, "ModifiedAt"); }
        }

        /// <summary>
        /// Child object saved under the user; Populate treats a null value as never assigned and
        /// creates a new Social, so repeated calls update the same child instead of replacing it.
        /// </summary>
        [ParseFieldName("social")]
        public Social Social
        {
            get { return GetProperty<Social>("Social"); }
            set { SetProperty<Social>(value, "Social"); }
        }

        [ParseFieldName("gameState")]
        public GameState GameState
        {
            get { return GetProperty<GameState>("GameState"); }
            set { SetProperty<GameState>(value, "GameState"); }
        }

        [ParseFieldName("wallet")]
        public Wallet Wallet
        {
            get { return GetProperty<Wallet>("Wallet"); }
            set { SetProperty<Wallet>(value, "Wallet"); }
        }

        /// <summary>
        /// Declared like the other children but has no Populate of its own, so it keeps whatever
        /// value it was given elsewhere.
        /// </summary>
        [ParseFieldName("messages")]
        public Messages Messages
        {
            get { return GetProperty<Messages>("Messages"); }
            set { SetProperty<Messages>(value, "Messages"); }
        }

        [ParseFieldName("support")]
        public Support Support
        {
            get { return GetProperty<Support>("Support"); }
            set { SetProperty<Support>(value, "Support"); }
        }

        // Fills this server User from a local one
        public User Populate(LocalData.User localUser)
        {
            // Strings 
            Username = localUser.Username;
            // Username, Password and Email are copied as they are, without the empty-string
            // fallback the two ids below receive.
            Password = localUser.Password;
            Email = localUser.Email;
            // Null check
            SocialNetworkId = localUser.SocialNetworkId ?? string.Empty;
            GameServiceId = localUser.GameServiceId ?? string.Empty;
            ModifiedAt = localUser.ModifiedAt;

            // Objects
            Social = (Social ?? new Social()).Populate(localUser.Social);
            // Each Populate is called on the object already held in the property, or on a new one
            // when the property was never assigned. Messages is never filled from local data here.
            GameState = (GameState ?? new GameState()).Populate(localUser.GameState);
            Wallet = (Wallet ?? new Wallet()).Populate(localUser.Wallet);
            Support = (Support ?? new Support()).Populate(localUser.Support);

            // Returning this lets a caller populate and keep the same instance in one expression,
            // as the child assignments above do.
            return this;
        }
    }

    /// <summary>
    /// Referral lists and a sign-up bonus count for one player, filled from LocalData.Social.
    /// </summary>
    [ParseClassName("Social")]
    public class Social : ParseObject
    {
        public Social() { }

        /// <summary>
        /// The blank line before the property is harmless; the attribute still applies to
        /// ReferralsSent.
        /// </summary>
        [ParseFieldName("referralsSent")]

        public IList<string> ReferralsSent
        {
            get { return GetProperty<IList<string>>("ReferralsSent"); }
            set { SetProperty<IList<string>>(value, "ReferralsSent"); }
        }

        [ParseFieldName("referralsAccepted")]

        public IList<string> ReferralsAccepted
        {
            get { return GetProperty<IList<string>>("ReferralsAccepted"); }
            set { SetProperty<IList<string>>(value, "ReferralsAccepted"); }
        }

        [ParseFieldName("facebookSignUpBonus")]

        public int FacebookSignUpBonus
        {
            get { return GetProperty<int>("FacebookSignUpBonus"); }
            set { SetProperty<int>(value, "FacebookSignUpBonus"); }
        }

        /// <summary>
        /// Null local lists become new empty lists and present ones are assigned as they are;
        /// localSocial itself must not be null or the first line throws, so User.Populate needs
        /// LocalData.User.Social to be set.
        /// </summary>
        public Social Populate(LocalData.Social localSocial)
        {
            ReferralsSent = localSocial.ReferralsSent ?? new List<string>();
            ReferralsAccepted = localSocial.ReferralsAccepted ?? new List<string>();
            FacebookSignUpBonus = localSocial.FacebookSignUpBonus;

            return this;
        }
    }

    /// <summary>
    /// Per-player progress: counters, nested score, star and attempt tables, timestamps and the
    /// animal selection.
    /// </summary>
    [ParseClassName("GameState")]
    public class GameState : ParseObject
    {
        public GameState() { }

        [ParseFieldName("revealLocationBooster")]
        public int RevealLocationBooster
        {
            get { return GetProperty<int>("RevealLocationBooster"); }
            set { SetProperty<int>(value, "RevealLocationBooster"); }
        }

        [ParseFieldName("hints")]
        public int Hints
        {
            get { return GetProperty<int>("Hints"); }
            set { SetProperty<int>(value, "Hints"); }
        }

        [ParseFieldName("lives")]
        public int Lives
        {
            get { return GetProperty<int>("Lives"); }
            set { SetProperty<int>(value, "Lives"); }
        }

        [ParseFieldName("maxLives")]
        public int MaxLives
        {
            get { return GetProperty<int>("MaxLives"); }
            set { SetProperty<int>(value, "MaxLives"); }
        }

        [ParseFieldName("spinTokens")]
        public int SpinTokens
        {
            get { return GetProperty<int>("SpinTokens"); }
            set { SetProperty<int>(value, "SpinTokens"); }
        }

        [ParseFieldName("movesBoost")]
        public int MovesBoost
        {
            get { return GetProperty<int>("MovesBoost"); }
            set { SetProperty<int>(value, "MovesBoost"); }
        }

        /// <summary>
        /// Three levels of lists; the element type is float here but int for Stars and Attempts,
        /// and Populate converts the local tables to this nesting.
        /// </summary>
        [ParseFieldName("scores")]
        public IList<IList<IList<float>>> Scores
        {
            get { return GetProperty<IList<IList<IList<float>>>>("Scores"); }
            set { SetProperty<IList<IList<IList<float>>>>(value, "Scores"); }
        }

        [ParseFieldName("stars")]
        public IList<IList<IList<int>>> Stars
        {
            get { return GetProperty<IList<IList<IList<int>>>>("Stars"); }
            set { SetProperty<IList<IList<IList<int>>>>(value, "Stars"); }
        }

        [ParseFieldName("attempts")]
        public IList<IList<IList<int>>> Attempts
        {
            get { return GetProperty<IList<IList<IList<int>>>>("Attempts"); }
            set { SetProperty<IList<IList<IList<int>>>>(value, "Attempts"); }
        }

        /// <summary>
        /// QpStars, QpAttempts and QpMoves hold two levels of lists rather than three and are
        /// converted the same way in Populate.
        /// </summary>
        [ParseFieldName("qpStars")]
        public IList<IList<int>> QpStars
        {
            get { return GetProperty<IList<IList<int>>>("QpStars"); }
            set { SetProperty<IList<IList<int>>>(value, "QpStars"); }
        }

        [ParseFieldName("qpAttempts")]
        public IList<IList<int>> QpAttempts
        {
            get { return GetProperty<IList<IList<int>>>("QpAttempts"); }
            set { SetProperty<IList<IList<int>>>(value, "QpAttempts"); }
        }

        [ParseFieldName("qpMoves")]
        public IList<IList<int>> QpMoves
        {
            get { return GetProperty<IList<IList<int>>>("QpMoves"); }
            set { SetProperty<IList<IList<int>>>(value, "QpMoves"); }
        }

        /// <summary>
        /// DateTime fields such as this one are copied straight from the local state, with no
        /// fallback when the local value is the default.
        /// </summary>
        [ParseFieldName("gateTimer")]
        public DateTime GateTimer
        {
            get { return GetProperty<DateTime>("GateTimer"); }
            set { SetProperty<DateTime>(value, "GateTimer"); }
        }

        [ParseFieldName("roadblocksCompleted")]
        public int RoadblocksCompleted
        {
            get { return GetProperty<int>("RoadblocksCompleted"); }
            set { SetProperty<int>(value, "RoadblocksCompleted"); }
        }

        [ParseFieldName("rbFriendIDs")]
        public IList<string> RbFriendIDs
        {
            get { return GetProperty<IList<string>>("RbFriendIDs"); }
            set { SetProperty<IList<string>>(value, "RbFriendIDs"); }
        }

        [ParseFieldName("rbQuestCompletedTime")]
        public DateTime RbQuestCompletedTime
        {
            get { return GetProperty<DateTime>("RbQuestCompletedTime"); }
            set { SetProperty<DateTime>(value, "RbQuestCompletedTime"); }
        }

        [ParseFieldName("rbQuestsCompleted")]
        public int RbQuestsCompleted
        {
            get { return GetProperty<int>("RbQuestsCompleted"); }
            set { SetProperty<int>(value, "RbQuestsCompleted"); }
        }

        [ParseFieldName("lastCompletedLevel")]
        public DateTime LastCompletedLevel
        {
            get { return GetProperty<DateTime>("LastCompletedLevel"); }
            set { SetProperty<DateTime>(value, "LastCompletedLevel"); }
        }

        [ParseFieldName("introducedAnimals")]
        public int IntroducedAnimals
        {
            get { return GetProperty<int>("IntroducedAnimals"); }
            set { SetProperty<int>(value, "IntroducedAnimals"); }
        }

        [ParseFieldName("selectedAnimals")]
        public IList<int> SelectedAnimals
        {
            get { return GetProperty<IList<int>>("SelectedAnimals"); }
            set { SetProperty<IList<int>>(value, "SelectedAnimals"); }
        }

        [ParseFieldName("lastDailyChestIndex")]
        public int LastDailyChestIndex
        {
            get { return GetProperty<int>("LastDailyChestIndex"); }
            set { SetProperty<int>(value, "LastDailyChestIndex"); }
        }

        /// <summary>
        /// Sets all 21 properties of this class from the local state: numbers and dates are copied
        /// directly, and every list has a fallback when the local one is null, so none is stored as
        /// null.
        /// </summary>
        public GameState Populate(LocalData.GameState localGameState)
        {
            RevealLocationBooster = localGameState.RevealLocationBooster;
            Hints = localGameState.Hints;
            Lives = localGameState.Lives;
            MaxLives = localGameState.MaxLives;
            SpinTokens = localGameState.SpinTokens;
            MovesBoost = localGameState.MovesBoost;
            // CastNestedLists produces the IList-of-IList type each property declares; a null
            // local table becomes an empty outer list with no inner lists.
            Scores = localGameState.Scores != null ? localGameState.Scores.CastNestedLists<float>() : new List<IList<IList<float>>>();
            Stars = localGameState.Stars != null ? localGameState.Stars.CastNestedLists<int>() : new List<IList<IList<int>>>();
            Attempts = localGameState.Attempts != null ? localGameState.Attempts.CastNestedLists<int>() : new List<IList<IList<int>>>();
            QpStars = localGameState.QpStars != null ? localGameState.QpStars.CastNestedLists<int>() : new List<IList<int>>();
            QpAttempts = localGameState.QpAttempts != null ? localGameState.QpAttempts.CastNestedLists<int>() : new List<IList<int>>();
            QpMoves = localGameState.QpMoves != null ? localGameState.QpMoves.CastNestedLists<int>() : new List<IList<int>>();
            GateTimer = localGameState.GateTimer;
            RoadblocksCompleted = localGameState.RoadblocksCompleted;
            RbQuestsCompleted = localGameState.RbQuestsCompleted;
            // Unlike the nested tables, RbFriendIDs is assigned the local list itself when
            // present.
            RbFriendIDs = localGameState.RbFriendIDs ?? new List<string>();
            RbQuestCompletedTime = localGameState.RbQuestCompletedTime;
            LastCompletedLevel = localGameState.LastCompletedLevel;
            IntroducedAnimals = localGameState.IntroducedAnimals;
            // A missing selection falls back to a list built from
            // Constants.INITIAL_SELECTED_ANIMALS instead of a bare new list.
            SelectedAnimals = localGameState.SelectedAnimals ?? new List<int>(Constants.INITIAL_SELECTED_ANIMALS);
            LastDailyChestIndex = localGameState.LastDailyChestIndex;

            return this;
        }
    }

    /// <summary>
    /// Server copy of the player's balance together with purchase and receipt lists.
    /// </summary>
    [ParseClassName("Wallet")]
    public class Wallet : ParseObject
    {
        public Wallet() { }

        [ParseFieldName("currency")]
        public int Currency
        {
            get { return GetProperty<int>("Currency"); }
            set { SetProperty<int>(value, "Currency"); }
        }

        [ParseFieldName("durablePurchases")]
        public IList<string> DurablePurchases
        {
            get { return GetProperty<IList<string>>("DurablePurchases"); }
            set { SetProperty<IList<string>>(value, "DurablePurchases"); }
        }

        [ParseFieldName("fiatReceipts")]
        public IList<string> FiatReceipts
        {
            get { return GetProperty<IList<string>>("FiatReceipts"); }
            set { SetProperty<IList<string>>(value, "FiatReceipts"); }
        }

        [ParseFieldName("virtualReceipts")]
        public IList<string> VirtualReceipts
        {
            get { return GetProperty<IList<string>>("VirtualReceipts"); }
            set { SetProperty<IList<string>>(value, "VirtualReceipts"); }
        }

        /// <summary>
        /// Copies the balance and the three lists; each list falls back to an empty one when the
        /// local list is null.
        /// </summary>
        public Wallet Populate(LocalData.Wallet localWallet)
        {
            Currency = localWallet.Currency;
            // DurablePurchases is wrapped in a new List built from the local one, while the two
            // receipt lists below are assigned as they are when present.
            DurablePurchases = localWallet.DurablePurchases != null ? new List<string>(localWallet.DurablePurchases) : new List<string>();
            FiatReceipts = localWallet.FiatReceipts ?? new List<string>();
            VirtualReceipts = localWallet.VirtualReceipts ?? new List<string>();

            return this;
        }
    }

    /// <summary>
    /// Holds one list of message strings and offers no Populate method.
    /// </summary>
    [ParseClassName("Messages")]
    public class Messages : ParseObject
    {
        public Messages() { }

        [ParseFieldName("messageArray")]
        public IList<string> MessageArray
        {
            get { return GetProperty<IList<string>>("MessageArray"); }
            set { SetProperty<IList<string>>(value, "MessageArray"); }
        }
    }

    /// <summary>
    /// Diagnostics for the player: failed purchases, a failed ping count, an average ping time and
    /// a device list.
    /// </summary>
    [ParseClassName("Support")]
    public class Support : ParseObject
    {
        public Support() { }

        [ParseFieldName("failedPurchases")]
        public IList<string> FailedPurchases
        {
            get { return GetProperty<IList<string>>("FailedPurchases"); }
            set { SetProperty<IList<string>>(value, "FailedPurchases"); }
        }

        [ParseFieldName("failedPings")]
        public int FailedPings
        {
            get { return GetProperty<int>("FailedPings"); }
            set { SetProperty<int>(value, "FailedPings"); }
        }

        /// <summary>
        /// Stored as a float; Populate copies the local figure without recomputing any average.
        /// </summary>
        [ParseFieldName("averagePingTime")]
        public float AveragePingTime
        {
            get { return GetProperty<float>("AveragePingTime"); }
            set { SetProperty<float>(value, "AveragePingTime"); }
        }

        [ParseFieldName("devices")]
        public IList<string> Devices
        {
            get { return GetProperty<IList<string>>("Devices"); }
            set { SetProperty<IList<string>>(value, "Devices"); }
        }

        /// <summary>
        /// The two lists fall back to empty lists and the two numbers are copied directly;
        /// localSupport must not be null.
        /// </summary>
        public Support Populate(LocalData.Support localSupport)
        {
            FailedPurchases = localSupport.FailedPurchases ?? new List<string>();
            FailedPings = localSupport.FailedPings;
            AveragePingTime = localSupport.AveragePingTime;
            Devices = localSupport.Devices ?? new List<string>();

            return this;
        }
    }

    /// <summary>
    /// Catalog entry stored in the plural FiatProducts class on the server, so that name, not the
    /// C# type name, is what the server sees.
    /// </summary>
    [ParseClassName("FiatProducts")]
    public class FiatProduct : ParseObject
    {
        public FiatProduct() { }
        
        [ParseFieldName("productId")]
        public string ProductId
        {
            get { return GetProperty<string>("ProductId"); }
            set { SetProperty<string>(value, "ProductId"); }
        }

        [ParseFieldName("amount")]
        public int Amount
        {
            get { return GetProperty<int>("Amount"); }
            set { SetProperty<int>(value, "Amount"); }
        }

        [ParseFieldName("displayType")]
        public string DisplayType
        {
            get { return GetProperty<string>("DisplayType"); }
            set { SetProperty<string>(value, "DisplayType"); }
        }

        [ParseFieldName("order")]
        public int Order
        {
            get { return GetProperty<int>("Order"); }
            set { SetProperty<int>(value, "Order"); }
        }
        
    }

    /// <summary>
    /// Catalog entry with an integer Price and a Store string, stored in the VirtualProducts class;
    /// like FiatProduct it has no Populate.
    /// </summary>
    [ParseClassName("VirtualProducts")]
    public class VirtualProduct : ParseObject
    {
        public VirtualProduct() { }

        [ParseFieldName("productId")]
        public string ProductId
        {
            get { return GetProperty<string>("ProductId"); }
            set { SetProperty<string>(value, "ProductId"); }
        }

        [ParseFieldName("price")]
        public int Price
        {
            get { return GetProperty<int>("Price"); }
            set { SetProperty<int>(value, "Price"); }
        }

        [ParseFieldName("name")]
        public string Name
        {
            get { return GetProperty<string>("Name"); }
            set { SetProperty<string>(value, "Name"); }
        }

        [ParseFieldName("displayType")]
        public string DisplayType
        {
            get { return GetProperty<string>("DisplayType"); }
            set { SetProperty<string>(value, "DisplayType"); }
        }

        [ParseFieldName("store")]
        public string Store
        {
            get { return GetProperty<string>("Store"); }
            set { SetProperty<string>(value, "Store"); }
        }

        [ParseFieldName("order")]
        public int Order
        {
            get { return GetProperty<int>("Order"); }
            set { SetProperty<int>(value, "Order"); }
        }
    }

    /// <summary>
    /// Catalog entry that holds its own sale state, PriceScale and SaleEndDate, next to its prices,
    /// which are stored as strings.
    /// </summary>
    [ParseClassName("DurableProduct")]
    public class DurableProduct : ParseObject
    {
        public DurableProduct() { }

        [ParseFieldName("productId")]
        public string ProductId
        {
            get { return GetProperty<string>("ProductId"); }
            set { SetProperty<string>(value, "ProductId"); }
        }

        /// <summary>
        /// SecondaryId is not written by Populate below.
        /// </summary>
        [ParseFieldName("secondaryId")]
        public string SecondaryId
        {
            get { return GetProperty<string>("SecondaryId"); }
            set { SetProperty<string>(value, "SecondaryId"); }
        }

        [ParseFieldName("name")]
        public string Name
        {
            get { return GetProperty<string>("Name"); }
            set { SetProperty<string>(value, "Name"); }
        }

        [ParseFieldName("prices")]
        public IList<string> Prices
        {
            get { return GetProperty<IList<string>>("Prices"); }
            set { SetProperty<IList<string>>(value, "Prices"); }
        }

        [ParseFieldName("stores")]
        public IList<string> Stores
        {
            get { return GetProperty<IList<string>>("Stores"); }
            set { SetProperty<IList<string>>(value, "Stores"); }
        }

        [ParseFieldName("displayMode")]
        public string DisplayMode
        {
            get { return GetProperty<string>("DisplayMode"); }
            set { SetProperty<string>(value, "DisplayMode"); }
        }

        [ParseFieldName("priceScale")]
        public float PriceScale
        {
            get { return GetProperty<float>("PriceScale"); }
            set { SetProperty<float>(value, "PriceScale"); }
        }

        [ParseFieldName("saleEndDate")]
        public DateTime SaleEndDate
        {
            get { return GetProperty<DateTime>("SaleEndDate"); }
            set { SetProperty<DateTime>(value, "SaleEndDate"); }
        }

        [ParseFieldName("unlockConditions")]
        public IList<string> UnlockConditions
        {
            get { return GetProperty<IList<string>>("UnlockConditions"); }
            set { SetProperty<IList<string>>(value, "UnlockConditions"); }
        }

        /// <summary>
        /// Prices and Stores are rebuilt with the List constructor, which throws on a null source,
        /// so the local product must supply both; UnlockConditions alone falls back to an empty
        /// list.
        /// </summary>
        public DurableProduct Populate(LocalData.DurableProduct localProduct)
        {
            // ProductId and Name are copied as they are, without the empty-string fallback used
            // for the user's ids.
            ProductId = localProduct.ProductId;
            Name = localProduct.Name;
            Prices = new List<string>(localProduct.Prices);
            Stores = new List<string>(localProduct.Stores);
            DisplayMode = localProduct.DisplayMode;
            PriceScale = localProduct.PriceScale;
            SaleEndDate = localProduct.SaleEndDate;
            UnlockConditions = localProduct.UnlockConditions == null ? new List<string>() : new List<string>(localProduct.UnlockConditions);

            return this;
        }
    }
}
