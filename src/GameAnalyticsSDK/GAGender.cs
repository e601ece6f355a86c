/*
 * Gender values 1 and 2; a default, zero, value matches no member.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{

    public enum GAGender
    { 
        Male      = 1, 
        Female    = 2,
    }
}
