/*
 * Identifies a social user. Id, name and link are read-only, while the Texture2D avatar can be
 * set.
 */
using UnityEngine;

namespace SocialModule
{
    public interface ISocialUser
    {
        string Id
        {
            get;
        }

        string Name
        {
            get;
        }

        Texture2D Avatar
        {
            get;
            set;
        }

        string Link
        {
            get;
        }
    }
}
