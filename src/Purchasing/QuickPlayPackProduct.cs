/*
 * A durable pack of QuickPlay puzzles keyed by PackIndex. Apply records the id as a durable
 * purchase, and the pack's icon, slide, background and puzzle files load from
 * ParseModule.AssetLibrary under names built from PackIndex. Level counts and size labels are read
 * once from the puzzle assets and cached in _puzzleSizes. GetStarUnlockCount reads the StarsAdv
 * threshold from the inherited unlock conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

namespace Purchasing {
    public class QuickPlayPackProduct : UnlockableProduct {
        /// <summary>
        /// Size labels such as "8x10". An empty list means not loaded yet, so a pack whose asset
        /// yields no puzzles is read again on every call.
        /// </summary>
        List<string> _puzzleSizes = new List<string>();

        public QuickPlayPackProduct(string id, 
                                    string name,
                                    int packIndex,
                                    Dictionary<Currency, int> prices, 
                                    Dictionary<UnlockCondition, int> unlockConditions,
                                    bool moreComing) { 

            this.id = id;
            this.name = name;
            this.prices = prices;
            displayStatus = ProductDisplayStatus.None;
            priceScale = 1.0f;
            saleEndDate = default(DateTime);

            PackIndex = packIndex;
            _unlockConditions = unlockConditions;
            MoreComingSoon = moreComing;
        }

        public int PackIndex { get; private set; }
        public bool MoreComingSoon { get; private set; }

        public override string GetDisplayName() {
            return ScriptLocalization.Get(string.Format("QPPACKTITLE_{0}", name));
        }

        /// <summary>
        /// The description key uses PackIndex, while the title key uses name.
        /// </summary>
        public override string GetDescription() {
            return ScriptLocalization.Get(string.Format("QPPACKDESC_{0}", PackIndex));
        }

        public Sprite GetIcon() {
            return ParseModule.AssetLibrary.Load<Sprite>("QpIcon_" + PackIndex);
        }

        public Sprite GetSlide() {
            return ParseModule.AssetLibrary.Load<Sprite>("QpSlide_" + PackIndex);
        }

        public GameObject GetPackBackground() {
            return ParseModule.AssetLibrary.Load<GameObject>("QpBackground_" + PackIndex);
        }

        public override void Apply() {
            ParseModule.WalletController.AddDurablePurchase(id);
        }

        /// <summary>
        /// Determines whether the icon of the given QuickPlay Pack
        /// has been downloaded
        /// </summary>
        public bool IsIconDownloaded() {
            return ParseModule.AssetLibrary.AssetExists("QpIcon_" + PackIndex);
        }

        public int LevelAmount() {
            if(_puzzleSizes.Count == 0) {
                CachePuzzleInfo();
            }
            return _puzzleSizes.Count;
        }

        public List<string> LevelSizes() {
            if(_puzzleSizes.Count == 0) {
                CachePuzzleInfo();
            }
            return _puzzleSizes;
        }

        /// <summary>
        /// Reads one level file each call without caching; PackIndex 3 and level 5 load
        /// level_F_3_5. A missing or unreadable file gives 0x0.
        /// </summary>
        public IntVector2 GetLevelSize(int level) {
            TextAsset rawAsset = ParseModule.AssetLibrary.Load<TextAsset>(string.Format("level_F_{0}_{1}", PackIndex, level));
            if(rawAsset == null) { 
                return new IntVector2(0, 0);
            }
            PuzzleData puzzleData = FileIO.Deserialize<PuzzleData>(rawAsset.bytes, true);
            if(puzzleData == null) { 
                return new IntVector2(0, 0);
            }
            return puzzleData.gridSize;
        }

        /// <summary>
        /// A missing StarsAdv condition (-1) and a threshold of 0 both give false.
        /// </summary>
        public bool UnlockedViaStars() {
            return GetStarUnlockCount() > 0;
        }

        /// <summary>
        /// Returns -1 when there are no conditions or no StarsAdv entry, otherwise the star
        /// threshold.
        /// </summary>
        public int GetStarUnlockCount() {
            if(_unlockConditions == null || !_unlockConditions.ContainsKey(UnlockCondition.StarsAdv)) {
                return -1;
            }
            return _unlockConditions[UnlockCondition.StarsAdv];
        }

        void CachePuzzleInfo() {
            // Keeps a direct call from appending the same sizes twice.
            if(_puzzleSizes.Count > 0) { 
                return;
            }

            // Pack numbers below 10 get a leading zero: PackIndex 7 loads QpPuzzles_07, and
            // PackIndex 12 loads QpPuzzles_12.
            foreach(TextAsset rawAsset in ParseModule.AssetLibrary.Load("QpPuzzles_" + (PackIndex > 9 ? string.Format("{0}", PackIndex) :
                                                                                                         "0" + PackIndex))) {
                PuzzleData puzzleData = FileIO.Deserialize<PuzzleData>(rawAsset.bytes, true);
                _puzzleSizes.Add(string.Format("{0}x{1}", puzzleData.gridSize.x, puzzleData.gridSize.y));
            }
        }
    }
}
