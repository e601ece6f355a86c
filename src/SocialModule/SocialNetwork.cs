/*
 * Provides one shared ISocialNetwork, created lazily as an FBWrapper on first access and returned
 * on every later access.
 */
using SocialModule.Network;

namespace SocialModule
{
    public static class SocialNetwork
    {
        static ISocialNetwork _service;

        public static ISocialNetwork Service
        {
            get
            {
                if (_service == null)
                {
                    _service = new FBWrapper();
                }

                return _service;
            }
        }
    }
}
