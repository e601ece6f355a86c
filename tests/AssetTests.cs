using System.IO;
using System.Linq;
using System.Text;
using ParseModule;
using UnityEngine;
using UserInterface.System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Loading content from the bundles the game caches on its first start: by asset name, by bundle, at once or
    /// through a callback.
    /// </summary>
    public class AssetTests
    {
        [Fact]
        public void An_async_load_gives_the_asset_of_the_asked_type_even_while_a_synchronous_load_of_its_bundle_runs()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");

                // A store icon's name is both the product's sprite and its prefab.
                Sprite icon = null;
                AssetLibrary.Load<Sprite>("foresthome_fiat_acorn_10", s => icon = s);
                GameHost.RunUntil(() => icon != null, "the store icon's sprite");

                GameObject asyncGoblin = null;
                AssetLibrary.Load<GameObject>("GameGoblin", go => asyncGoblin = go);
                Assert.NotNull(AssetLibrary.Load<GameObject>("GameGoblin"));
                GameHost.RunUntil(() => asyncGoblin != null, "the goblin through the callback");
                Assert.Empty(Engine.Exceptions);
            });
        }

        [Fact]
        public void Content_missing_from_disk_loads_as_nothing_and_the_callers_go_on()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");
                FileIO.DeleteFile("goblin.unity3d");

                bool assetAnswered = false, bundleAnswered = false;
                GameObject goblin = null;
                Object[] all = null;
                AssetLibrary.Load<GameObject>("GameGoblin", go => { goblin = go; assetAnswered = true; });
                AssetLibrary.Load("goblin", assets => { all = assets; bundleAnswered = true; });
                GameHost.RunUntil(() => assetAnswered && bundleAnswered, "both callbacks");
                Assert.Null(goblin);
                Assert.Empty(all);

                // The totem's prize materials are in no bundle the game ships.
                Assert.Equal(3, Slots.GetSlotResults(3).Count);
            });
        }

        [Fact]
        public void A_bundle_as_large_as_the_pool_is_unloaded_when_the_pool_is_cleared_so_its_updated_file_is_read()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot();
                GameHost.RunUntil(() => StateMachine.State is SplashState, "the splash screen");

                FileIO.WriteToDisk(LargeBundle("old"), "summer.unity3d", "");
                Assert.Equal(new[] { "old" }, AssetLibrary.Load("summer").Select(a => a.name));

                // A new download of the bundle replaces the file and clears the pool, as the downloader does.
                FileIO.WriteToDisk(LargeBundle("new"), "summer.unity3d", "");
                AssetLibrary.ClearBundleMemoryPool();
                Assert.Equal(new[] { "new" }, AssetLibrary.Load("summer").Select(a => a.name));
            });
        }

        /// <summary>A bundle of one asset, filled out to the pool's cap of 5120000 bytes.</summary>
        private static byte[] LargeBundle(string assetName)
        {
            string text = assetName + " = Promo/" + assetName + "\n//";
            return Encoding.UTF8.GetBytes(text + new string('x', 5120000 - text.Length));
        }
    }
}
