using AnalyticsModule;

/// <summary>
/// The game's analytics events, each fired through the analytics service, which is created on
/// first use.
/// </summary>
public static class AnalyticsEventHandler
{
    private static IAnalytics _analytics;

    internal static IAnalytics Analytics
    {
        get { return _analytics ?? (_analytics = new GameAnalyticsWrapper()); }
    }

    public static readonly AnalyticsEvent loadException = new AnalyticsEvent("LoadException");
    public static readonly AnalyticsEvent firstPlay = new AnalyticsEvent("FirstPlay");
    public static readonly AnalyticsEvent initialLevelAttempt = new AnalyticsEvent("InitialLevelAttempt");
    public static readonly AnalyticsEvent levelRetry = new AnalyticsEvent("LevelRetry");
    public static readonly AnalyticsEvent levelReset = new AnalyticsEvent("LevelReset");
    public static readonly AnalyticsEvent socialEvent = new AnalyticsEvent("Social");
    public static readonly AnalyticsEvent achievementEarned = new AnalyticsEvent("AchievementEarned");
    public static readonly AnalyticsEvent purchaseFailed = new AnalyticsEvent("PurchaseFailed");
    public static readonly AnalyticsEvent virtualPurchase = new AnalyticsEvent("VirtualPurchase");
    public static readonly AnalyticsEvent addPass = new AnalyticsEvent("AddPass");
    public static readonly AnalyticsEvent buttonPress = new AnalyticsEvent("ButtonPress");
    public static readonly AnalyticsEvent rateApp = new AnalyticsEvent("RateApp");

    /// <summary>
    /// A purchase paid with real money, with the store's receipt and its signature when known.
    /// </summary>
    public static void OnPurchase(string currency, int amount, string itemType, string itemId, string cartType, string receipt = "", string signature = "")
    {
        Analytics.Transaction(currency, amount, itemType, itemId, cartType, receipt, signature);
    }
}

/// <summary>
/// One kind of analytics event; each firing names what happened as the event's subcategory.
/// </summary>
public class AnalyticsEvent
{
    public string Name { get; private set; }

    public AnalyticsEvent(string name)
    {
        Name = name;
    }

    public void FireEvent(string subcategory)
    {
        AnalyticsEventHandler.Analytics.Event(Name, subcategory, 0f);
    }

    /// <summary>
    /// A numbered event, such as a level number: the number is both subcategory and value.
    /// </summary>
    public void FireEvent(int value)
    {
        AnalyticsEventHandler.Analytics.Event(Name, value.ToString(), value);
    }

    public void FireEvent(string subcategory, string detail)
    {
        AnalyticsEventHandler.Analytics.Event(Name, subcategory + ":" + detail, 0f);
    }
}
