/*
 * Holds a social profile's id and name, which are fixed at construction. It also holds an avatar
 * or a profile link, depending on which constructor is used; both stay settable afterwards.
 */
using UnityEngine;

namespace SocialModule
{
    internal class SocialUser : ISocialUser
    {
        public SocialUser(string id, string name, Texture2D avatar = null)
        {
            Id = id;
            Name = name;
            Avatar = avatar;
        }

        public SocialUser(string id, string name, string link)
        {
            Id = id;
            Name = name;
            Link = link;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public Texture2D Avatar { get; set; }
        public string Link { get; set; }
    }
}
