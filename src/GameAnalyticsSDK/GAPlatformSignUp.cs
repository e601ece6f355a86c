/*
 * Sign-up platforms numbered from zero, unlike GAPlatform, where iOS is 1.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{

    public enum GAPlatformSignUp
    {
        iOS = 0,             
        Android = 1,
    }
}
