/*
 * Progression states Start, Complete and Fail, numbered 1 to 3, with no zero member.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2,
        Fail = 3
    }
}
