/*
 * Controls the bestiary screen, which has two modes: Animals and Diary. An Init overload picks the
 * first mode and can open a given book tab. ChangeState resets both tab indices and redraws.
 * SelectBookTab and SelectTab change one index and redraw through UpdateDisplay, which tells the
 * page flipper what to show and respawns the tab strip only when the mode or diary tab has
 * changed. BackToMenu goes back to a stored level, if one was set, or else to the screen the
 * bestiary was opened from. A resolution listener, added once and removed on destroy, keeps an
 * orientation animator in step with portrait or landscape.
 */
using System;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface.System {
    public class BestiaryControl : UiControl {
        /// <summary>
        /// Uninitialized is the default value of both state fields, so the first change to Animals
        /// is not skipped as a repeat.
        /// </summary>
        public enum State {
            Uninitialized,
            Animals,
            Diary,
        }

        // Hard references
        [SerializeField] private BestiaryBookTabGroup _bookTabGroup;
        [SerializeField] private BestiaryPageFlipper _page;
        [SerializeField] private Sprite[] _terrainSprites;
        [SerializeField] private GameObject _watchAppButton;
        [SerializeField] private Animator _orientationAnimator;
        [SerializeField] private BestiaryAnimalSelect _animalSelect;
        [SerializeField] private GameObject _escapeActiveDependancy;
        
        // Display logic
        private BestiaryTabGroup _tabGroup;
        private BestiaryState.FromState _fromState;
        private bool _beginTutorial;
        private int _currentBookTab;
        private int _currentTab;
        /// <summary>
        /// Starts at -1 so that the first SpawnDiaryTabs call for tab 0 still spawns the tabs.
        /// </summary>
        private int _currentTabCategory = -1;
        private State _currentState;
        /// <summary>
        /// Records which mode the current book tabs were spawned for.
        /// </summary>
        private State _currentTabState;
        private bool _isRotationListening;
        
        // Used for jumping right to bestiary if accessed from deeper in game
        private LevelData _fromLevelData;
        private bool _useLevelData;

        public bool IsTutorial {
            get {
                return _beginTutorial;
            }
            set {
                _beginTutorial = value;
            }
        }

        /// <summary>
        /// The setter goes through ChangeState, so assigning a new value resets the tabs and
        /// redraws, and assigning the current value does nothing.
        /// </summary>
        public State CurrentState {
            get {
                return _currentState;
            }
            set {
                ChangeState(value);
            }
        }

        // Buttons
        public void BackToMenu() {

            // Back does nothing while this object is active.
            if (_escapeActiveDependancy != null && _escapeActiveDependancy.activeSelf) {
                return;
            }

            // Jump right back to level
            if (_useLevelData) {
                // Stored level data takes priority over _fromState.
                StateMachine.LoadNewState(new GameState(_fromLevelData));

                // Restart freeplay banner
                if (_fromLevelData.isFreeplay) {
                    // The banner is shown only if it is not already showing and the quickplay
                    // mediator allows ads.
                    if (Ads.AdVendor.Banner.IsBannerShowing() == false && QuickplayMediator.ShouldShowAds()) {
                        Ads.AdVendor.Banner.Show();
                    }
                }
                return;
            }

            switch(_fromState) {
                case BestiaryState.FromState.Landing:
                    StateMachine.LoadNewState(new SplashState());
                    break;

                case BestiaryState.FromState.Map:
                    StateMachine.LoadNewState(new MapState(false));
                    break;

                case BestiaryState.FromState.Quickplay:
                    StateMachine.LoadNewState(new QuickplayState());
                    break;

                default:
                    StateMachine.LoadNewState(new SplashState());
                    break;
            }
        }

        // Init
        public void Init() {
            DetermineWatchVisibility();
            CurrentState = State.Animals;
            AddRotationListener();
        }

        public void Init(bool defaultToBestiary, int initialPathIndex, AnimalProduct initialAnimal, bool beginTutorial) {
            _beginTutorial = beginTutorial;

            DetermineWatchVisibility();

            if (defaultToBestiary) {
                // This return, and the two returns below, skip AddRotationListener; only the final
                // path here and the parameterless Init subscribe.
                CurrentState = State.Diary;
                return;
            }

            // If given an animal product, open to that animal
            // Note: need to do before checking index because will override and return to book 1 incorrectly
            if (initialAnimal != null) {
                CurrentState = State.Animals;
                // Uses the animal's Path as the book tab to open.
                _bookTabGroup.SelectIndex(initialAnimal.Path);
                return;
            }

            // Look for alternate init
            if (initialPathIndex >= 0) {
                CurrentState = State.Animals;
                _bookTabGroup.SelectIndex(initialPathIndex);
                return;
            }

            // Normal init
            CurrentState = State.Animals;
            AddRotationListener();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // Unsubscribes so the static event keeps no handler from this destroyed object.
            RemoveRotationListener();
        }

        // Init fromState
        public void SetFromState(BestiaryState.FromState fromState) {
            _fromState = fromState;
        }

        // Tabs
        private void SpawnBookTabs() {
            // Terrain tabs are respawned only when the mode differs from the one they were last
            // spawned for.
            if (_currentState == _currentTabState) {
                return;
            }

            _bookTabGroup.SpawnTerrainTabs();
            _currentTabState = _currentState;
            // Resetting this forces the diary tabs to respawn after a return to Diary mode.
            _currentTabCategory = -1;
        }

        private void SpawnDiaryTabs() {
            // Diary tabs are rebuilt only when the selected tab differs from the one they were
            // built for.
            if (_currentTabCategory == _currentTab) {
                return;
            }

            _bookTabGroup.SpawnDiaryTabs(_currentTab);
            _currentTabState = _currentState;
            _currentTabCategory = _currentTab;
        }

        public void SelectBookTab(int index) {
            // Selecting the current tab again does nothing and causes no redraw.
            if (_currentBookTab == index) {
                return;
            }

            _currentBookTab = index;

            UpdateDisplay();
        }

        public void SelectTab(int index) {
            if (_currentTab == index) {
                return;
            }

            _currentTab = index;
            
            UpdateDisplay();
        }

        private void UpdateDisplay() {
            switch(CurrentState) {
                case State.Diary:
                    _page.DisplayDiary(_currentTab, _currentBookTab);
                    SpawnDiaryTabs();
                    break;
                
                case State.Animals:
                    CheckIntroPref();
                    _page.DisplayAnimal(_currentBookTab);
                    SpawnBookTabs();
                    break;
            }
        }

        private void CheckIntroPref() {
            // The intro popup appears only once, until this PlayerPrefs key is deleted.
            if (PlayerPrefs.HasKey(BestiaryState.PPREF_LOADED_DIARY)) {
                return;
            }

            PlayerPrefs.SetInt(BestiaryState.PPREF_LOADED_DIARY, 1);

            Action todo = null;

            if (_beginTutorial) {
                // A pending tutorial becomes the popup's callback, and the flag is cleared so it
                // is handed over only once.
                todo = _animalSelect.ShowTutorial;
                _beginTutorial = false;
            }

            PopupMachine.Spawn(new AnimalStoreIntroPopup(todo), true);
        }

        public Sprite GetTerrainSprite(int index) {
            // Indexes outside the array return null instead of throwing.
            if (index >= _terrainSprites.Length || index < 0) {
                return null;
            }

            return _terrainSprites[index];
        }

        // State
        public void ChangeState(State newState) {
            if (_currentState == newState) {
                return;
            }

            _currentState = newState;
            // Every mode change goes back to the first book tab and the first tab.
            _currentBookTab = 0;
            _currentTab = 0;
            UpdateDisplay();
        }

        public void SelectStoreTab() {
            ChangeState(State.Animals);
        }

        public void SelectDiaryTab() {
            ChangeState(State.Diary);
        }

        // Watch
        private void DetermineWatchVisibility() {
            // The watch button is always hidden here.
            _watchAppButton.SetActive(false);
        }

        public void OpenWatchApp() {
            AnalyticsEventHandler.buttonPress.FireEvent("Apple Watch Open");
            PopupMachine.Spawn(new WatchTutorialPopup(), false);
        }

        // Rotation listener
        private void AddRotationListener() {
            // Skip if already listening
            if (_isRotationListening) {
                return;
            }

            // Init current value
            OnRotationChange(ResolutionDetector.Instance.CurrentResolution, ResolutionDetector.IsPortrait());

            // Add listener
            ResolutionDetector.ResolutionChanged += OnRotationChange;
            _isRotationListening = true;
        }

        private void RemoveRotationListener() {

            // Skip if already not listening
            if (_isRotationListening == false) {
                return;
            }
            
            ResolutionDetector.ResolutionChanged -= OnRotationChange;
            _isRotationListening = false;
        }

        private void OnRotationChange(IntVector2 newRes, bool isPortrait) {
            // Landscape is simply the opposite of portrait.
            _orientationAnimator.SetBool("Landscape", !isPortrait);
        }

        public void SetLevelData(LevelData fromLevelData) {
            // Once set, this makes BackToMenu return to the level instead of the previous screen.
            _useLevelData = true;
            _fromLevelData = fromLevelData;
        }
    }
}
