/*
 * Provides one shared IGameService, created lazily as a GooglePlayBridge on first access and
 * reused afterwards. Also defines the Result struct that services report through.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace SocialModule
{
    public static class GameService
    {
        static IGameService _service;

        public static IGameService Service
        {
            get
            {
                if (_service == null)
                {
                    _service = new GooglePlayBridge();
                }

                return _service;
            }
        }
    }

    public struct Result
    {
        public Result(string error, string payload = "")
        {
            this.error = error;
            this.payload = payload;
        }

        /// <summary>
        /// A default Result has a null error, so new Result() counts as success.
        /// </summary>
        public bool Succeeded { get { return (string.IsNullOrEmpty(error)); } }

        public string error;
        public string payload;
    }
}
