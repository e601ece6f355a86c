/*
 * Base contract for API results, each exposing its Status through getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api
{
  public interface Result
  {
    Status getStatus();
  }
}
