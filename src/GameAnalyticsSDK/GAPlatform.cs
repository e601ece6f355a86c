/*
 * Platform codes; None is zero and therefore the default value.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatform
    {
        None = 0,
        iOS = 1,
        Android = 2
    }
}
