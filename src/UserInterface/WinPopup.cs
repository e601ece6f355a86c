/*
 * Holds the data for the level-complete popup and offers its navigation actions. The popup UI is
 * loaded from the "WinPopup" resource, or taken ready-made when the second constructor receives a
 * pre-spawned control. Returning to the map and exiting both go through LevelEndNavigation,
 * differing only in a flag.
 */
using UnityEngine;
using UserInterface.System;

namespace UserInterface
{
    public class WinPopup : PreloadablePopup<WinPopupControl>
    {
        private LevelData _levelData;
        private CompletionData _completionData;

        protected override string UiToLoad { get { return "WinPopup"; } }

        public LevelData LevelData { get { return _levelData; } }
        public CompletionData CompletionData { get { return _completionData; } }

        public float Score { get; private set; }
        public float PreviousScore { get; private set; }

        public WinPopup(LevelData data, CompletionData completionData, float previousScore) {
            _levelData = data;
            _completionData = completionData;
            PreviousScore = previousScore;
        }

        public WinPopup(WinPopupControl preSpawn, LevelData data, CompletionData completionData, float previousScore)
        {
            PreloadedUi = preSpawn;
            _levelData = data;
            _completionData = completionData;
            PreviousScore = previousScore;
        }

        public void MapReturn() {
            LevelEndNavigation.MapReturn(_levelData, false);
        }

        public void MapExit()
        {
            LevelEndNavigation.MapReturn(_levelData, true);
        }

        /// <summary>
        /// Restart the current level
        /// </summary>
        public void RestartLevel() {
            // The global puzzle number, built from map, quest and level, identifies the level for
            // the retry analytics event before a fresh GameState for the same LevelData is loaded.
            int levelNumber = MapConstants.GlobalPuzzleNumber(_levelData.map, _levelData.quest, _levelData.level);
            AnalyticsEventHandler.levelRetry.FireEvent(levelNumber);
            StateMachine.LoadNewState(new GameState(_levelData));
        }
    }
}
