using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The world map: the "Map" scene, "MapUi" on the panel layer and the map world (its camera, the
    /// chunk tiler and the clouds) at the root of the scene. Given a level, the map opens that level's
    /// quest popup on arrival. With complete set (OverrideComplete) that popup is the quest-complete
    /// one, and the avatar walks on to the quest that has opened.
    /// </summary>
    public class MapState : System.UiState
    {
        const string _WORLD_RESOURCE = "MapWorld";

        readonly LevelData _level;
        readonly bool _hasLevel;
        GameObject _world;

        public MapState() : this(false)
        {
        }

        public MapState(bool complete)
        {
            OverrideComplete = complete;
        }

        public MapState(LevelData level, bool complete) : this(complete)
        {
            _level = level;
            _hasLevel = true;
        }

        /// <summary>
        /// True when the map opens after a completed quest, so the avatar walks to the next one.
        /// </summary>
        public bool OverrideComplete { get; private set; }

        public override string SceneToLoad
        {
            get { return "Map"; }
        }

        protected override string UiToLoad
        {
            get { return "MapUi"; }
        }

        public override void BeginState()
        {
            base.BeginState();

            // The map world brings its own camera in place of the scene's.
            Camera sceneCamera = Camera.main;
            if (sceneCamera != null)
            {
                Object.DestroyImmediate(sceneCamera.gameObject);
            }
            _world = Object.Instantiate(Resources.Load<GameObject>(_WORLD_RESOURCE));

            if (_hasLevel)
            {
                System.PopupMachine.Spawn(new QuestPopup(_level, OverrideComplete));
            }
        }

        public override void EndState()
        {
            base.EndState();
            if (_world != null)
            {
                Object.Destroy(_world);
            }
            _world = null;
        }

        /// <summary>
        /// The back key leads to the splash screen.
        /// </summary>
        public override void Escape()
        {
            System.StateMachine.LoadNewState(new SplashState());
        }
    }
}
