/*
 * Resource flow directions, Source 1 and Sink 2; zero matches no member.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }
}
