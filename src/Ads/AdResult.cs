/** 
 * Enum to import potential game states to verify what the ad callback functions are doing.
 */

namespace Ads
{
    /// <summary>
    /// Only Finished describes a completed view. Skipped, Failed and NoneAvailable all mean no full
    /// view took place.
    /// </summary>
    public enum AdResult
    {
        Finished,
        Skipped,
        Failed,
        NoneAvailable,
    }
}
