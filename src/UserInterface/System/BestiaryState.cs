/*
 * Opens the bestiary scene and UI, set up by how it was entered: a source state with an optional
 * default tab, path index, starting animal and tutorial flag, or level data instead. On start it
 * snapshots the selected animals, marks them seen, passes the constructor values to the control,
 * records the current star count as last seen and hides the banner ad. On end it compares the
 * snapshot with the game state and saves it when they differ.
 */
using System.Collections.Generic;
using System.Linq;
using Purchasing;
using UnityEngine;
using UserInterface.System;

namespace UserInterface.System
{
    public class BestiaryState : UiState
    {
        public const string PPREF_LOADED_DIARY = "pprefHasLoadedDiaryBefore";
        private BestiaryState.FromState _fromState;
        private bool _defaultToBestiary;
        private Purchasing.AnimalProduct _initialAnimal;
        private LevelData _fromLevelData;
        private bool _useLevelData;
        private bool _beginTutorial;
        /// <summary>
        /// Stays -1 unless the path-index constructor sets it, and is passed to the control
        /// unchanged.
        /// </summary>
        private int _initialPathIndex = -1;

        #region " Safari State logic "
        #region " Constructors "
        public BestiaryState(BestiaryState.FromState fromState)
        {
            this._fromState = fromState;
        }


        public BestiaryState(BestiaryState.FromState fromState, bool defaultToBestiary)
        {
            this._fromState = fromState;
            this._defaultToBestiary = defaultToBestiary;
        }


        public BestiaryState(BestiaryState.FromState fromState, int initialPathIndex)
        {
            this._fromState = fromState;
            this._initialPathIndex = initialPathIndex;
        }


        public BestiaryState(BestiaryState.FromState fromState, AnimalProduct initialAnimal, bool beginTutorial = false)
        {
            this._fromState = fromState;
            this._initialAnimal = initialAnimal;
            this._beginTutorial = beginTutorial;
        }


        /// <summary>
        /// Leaves _fromState at its default, Map, because this is the only constructor without it;
        /// SetLevelData is applied after Init.
        /// </summary>
        public BestiaryState(LevelData levelData)
        {
            this._useLevelData = true;
            this._fromLevelData = levelData;
        }
        #endregion
        public override string SceneToLoad
        {
            get { return "Bestiary"; }
        }


        protected override string UiToLoad
        {
            get { return "BestiaryUi"; }
        }
        #endregion
        public List<int> SelectedAnimals { get; private set; }

        public override void BeginState()
        {
            // A copy of the game state's list, so EndState can tell whether the selection changed.
            SelectedAnimals = new List<int>(ParseModule.GameStateController.GameState.SelectedAnimals);
            // Runs before base.BeginState and the control setup, so the selected animals are
            // already marked seen.
            SetSeenSelectedAnimals();
            base.BeginState();
            BestiaryControl control = GetControl<BestiaryControl>();
            if (control != null)
            {
                control.Init(_defaultToBestiary, _initialPathIndex, _initialAnimal, _beginTutorial);

                control.SetFromState(_fromState);
                if (_useLevelData)
                {
                    control.SetLevelData(_fromLevelData);
                }
            }
            // Records the current star count as seen before the notifications are reset.
            BestiaryMediator.LastSeen = BestiaryMediator.StarsOwned;
            BestiaryMediator.ResetNotifications();

            Ads.AdVendor.Banner.Hide();
        }


        private void SetSeenSelectedAnimals()
        {
            if (SelectedAnimals == null)
            {
                return;
            }
            for (int i = 0; i < SelectedAnimals.Count; i++)
            {
                BestiaryMediator.SetAnimalSeen(SelectedAnimals[i], true);
            }
        }


        public static bool PreviouslyLoaded()
        {
            // Checks only that the key exists; its value is ignored, and nothing here writes it.
            return PlayerPrefs.HasKey(PPREF_LOADED_DIARY);
        }


        public override void Escape()
        {
            base.Escape();
            BestiaryControl control = GetControl<BestiaryControl>();
            // Without a control, only the base escape runs.
            if (control == null)
            {
                return;
            }
            control.BackToMenu();
        }


        public override void EndState()
        {
            base.EndState();
            
            // Compares contents, so a selection changed during the visit triggers the favourite
            // achievement and is saved.
            if (!SelectedAnimals.SequenceEqual(ParseModule.GameStateController.GameState.SelectedAnimals))
            {
                // SequenceEqual is order-sensitive, so a snapshot of [3, 7] against a stored [7,
                // 3] counts as a change. The list saved is this state's SelectedAnimals, which
                // other code can change through the public getter.
                AchievementTriggers.UnlockNewFavourite();
                ParseModule.GameStateController.UpdateSelectedAnimals(SelectedAnimals);
            }
        }


        public enum FromState
        {
            Map = 0,
            Quickplay = 1,
            Landing = 2
        }
    }
}
