/*
 * Top and Bottom choose which screen edge a banner sits along.
 */
using UnityEngine;

namespace Ads
{
    public enum BannerPos
    {
        Top,
        Bottom,
    }
}
