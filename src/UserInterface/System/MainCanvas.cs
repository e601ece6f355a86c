/*
 * Lazily creates a single UI root and places spawned UI prefabs into ordered depth layers under
 * it. The first use of Instance builds one child per UiDepth value from the DepthContainer
 * resource, each further along -z than the last, and that spawns the persistent MainUiCanvas
 * through Main. The static Add and AddGameObject overloads resolve a prefab from the current
 * UiState's resources or from Resources, then instantiate it under the chosen layer, require a
 * RectTransform and optionally rename it.
 */
using System;
using UserInterface.System;
using UnityEngine;

namespace UserInterface.System {
    internal class MainCanvas {
        /// <summary>
        /// Each successfully created layer sits this much further in z than the previous one: 0,
        /// -200, -400.
        /// </summary>
        private const float _DEPTH_INCREMENT = -200f;

        /// <summary>
        /// The first access constructs the instance, which builds the depth levels and, through
        /// Main, the canvas.
        /// </summary>
        public static MainCanvas Instance {
            get {
                if (_instance != null) {
                    return _instance;
                }

                _instance = new MainCanvas();

                return _instance;
            }
        }

        private static MainCanvas _instance;

        private RectTransform _mainCanvas;

        private MainCanvas() {
            CreateDepthLevels();
        }

        public RectTransform Main {
            get {
                if (_mainCanvas != null) {
                    return _mainCanvas;
                }

                // Spawned only on first access, then cached as the RectTransform of the first
                // Canvas found in the prefab.
                GameObject canvasResource = Resources.Load<GameObject>("MainUiCanvas");
                GameObject newUi = GameObject.Instantiate(canvasResource);
                if (newUi == null) {
                    Debug.LogError("MAIN CANVAS UNABLE TO SPAWN");
                    // _mainCanvas is still null here, so callers receive null.
                    return _mainCanvas;
                }

                newUi.name = "UI";
                // Kept across scene loads, with the depth levels built under it.
                GameObject.DontDestroyOnLoad(newUi);
                newUi.transform.SetAsLastSibling();
                var canvas = newUi.GetComponentInChildren<Canvas>();
                if (canvas == null) {
                    Debug.LogError("No UI canvas found!");
                    // The spawned object stays alive here but is not cached, so a later access
                    // spawns another copy.
                    return null;
                }
                _mainCanvas = canvas.GetComponent<RectTransform>();
                return _mainCanvas;
            }
        }

        private GameObject _depthContainer;

        private GameObject DepthContainer {
            get {
                if (_depthContainer != null) {
                    return _depthContainer;
                }

                // Loads the prefab asset, not an instance; AddGameObject instantiates it once per
                // layer.
                _depthContainer = Resources.Load<GameObject>("DepthContainer");
                if (_depthContainer == null) {
                    Debug.LogError("No depth container resource found!");
                }

                return _depthContainer;
            }
        }

        private Transform[] DepthLevels { get; set; }

        private void CreateDepthLevels() {
            float newDepth = 0f;

            // Slots are indexed by (int)UiDepth, and the loop names each layer from (UiDepth)i, so
            // lookups line up only when the enum values run from 0 upward without gaps.
            DepthLevels = new Transform[Enum.GetNames(typeof(UiDepth)).Length];

            for (int i = 0; i < DepthLevels.Length; i++) {
                GameObject newDepthLevel = AddGameObject(DepthContainer, Main, ((UiDepth)i).ToString(), true);
                // A failed spawn leaves a null slot; the GameObject overloads then return null for
                // that depth.
                if (newDepthLevel != null) {
                    DepthLevels[i] = newDepthLevel.transform;
                    DepthLevels[i].localPosition += new Vector3(0f, 0f, newDepth);
                    newDepth += _DEPTH_INCREMENT;
                }
            }
        }

        public static GameObject AddGameObject(GameObject toAdd, UiDepth depth, string toName = null) {
            // Takes the private overload's default of placing the new object last, so it draws
            // above earlier siblings.
            return AddGameObject(toAdd, Instance.DepthLevels[(int)depth], toName);
        }

        public static T Add<T>(T toAdd, UiDepth depth, string toName = null) where T : MonoBehaviour {
            // Goes through the public Add with a Transform, whose lastSibling default is false, so
            // the new UI goes first among the layer's children, unlike the GameObject version.
            return Add<T>(toAdd, Instance.DepthLevels[(int)depth], toName);
        }



        public static GameObject AddGameObject(string toAdd, UiDepth depth, string toName = null) {
            GameObject resource;

            //De-spawn after exiting the current state
            if (StateMachine.State is UiState) {
                UiState currState = StateMachine.State as UiState;
                // A resource owned by the current UiState is preferred; if it is missing or not a
                // GameObject, the name is loaded from Resources instead.
                var ownedObject = currState.GetResource(toAdd);

                if (ownedObject is GameObject) {
                    resource = ownedObject as GameObject;
                } else {
                    resource = Resources.Load<GameObject>(toAdd);
                }
            } else {
                resource = Resources.Load<GameObject>(toAdd);
            }

            return AddGameObject(resource, Instance.DepthLevels[(int)depth], toName);
        }

        public static T Add<T>(string toAdd, UiDepth depth, string toName = null) where T : MonoBehaviour {
            T resource;

            if (StateMachine.State is UiState) {
                UiState currState = StateMachine.State as UiState;
                var ownedObject = currState.GetResource(toAdd);

                // Here the owned object must itself be a T, not a GameObject carrying T.
                if (ownedObject is T) {
                    resource = ownedObject as T;
                } else {
                    resource = Resources.Load<T>(toAdd);
                }
            } else {
                resource = Resources.Load<T>(toAdd);
            }

            return Add<T>(resource, Instance.DepthLevels[(int)depth], toName);
        }

        private static GameObject AddGameObject(GameObject toAdd, Transform useParent, string toName = null, bool lastSibling = true) {
            if (useParent == null) {
                return null;
            }

            GameObject newUi = GameObject.Instantiate(toAdd);
            if (newUi == null) {
                return null;
            }

            RectTransform newRect = newUi.GetComponent<RectTransform>();
            if (newRect == null) {
                Debug.LogError("Spawned ui did not have a rect transform! Removing.");
                GameObject.Destroy(newUi);
                return null;
            }

            // Parenting with worldPositionStays false keeps the prefab's local layout; the
            // position is then snapped to the layer's origin.
            newRect.SetParent(useParent, false);
            newRect.position = useParent.position;
            if (lastSibling) {
                newRect.SetAsLastSibling();
            } else {
                newRect.SetAsFirstSibling();
            }

            if (toName != null) {
                newUi.name = toName;
            }

            return newUi;
        }



        /// <summary>
        /// Add a ui to the specified parent in the scene
        /// </summary>
        /// <typeparam name="T">Type of UI to spawn (MonoBehaviour)</typeparam>
        /// <param name="toAdd">UI to create in the scene</param>
        /// <param name="useParent">Parent under which to place the ui</param>
        /// <returns>The instantiated UI, null if a ui could not be created</returns>
        public static T Add<T>(T toAdd, Transform useParent, string toName = null, bool lastSibling = false) where T : MonoBehaviour {
            // toAdd and useParent must be non-null here, since their members are read before any
            // check.
            GameObject uiInstance = AddGameObject(toAdd.gameObject, useParent.transform, toName, lastSibling);
            if (uiInstance == null) {
                return null;
            }

            T monoInstance = uiInstance.GetComponent<T>();
            if (monoInstance != null) {
                return monoInstance;
            }

            // GetComponent looks only on the spawned root object, so T on a child does not count
            // and the instance is destroyed.
            Debug.LogError("Spawned ui did not have requested component! Removing.");
            GameObject.Destroy(uiInstance);
            return null;
        }

        /// <summary>
        /// Make a panel tied to ui canvas scale and bounds to screen bounds
        /// </summary>
        private static void UnbindPanelAnchor(RectTransform panel) {
            // Stretches the panel to fill its parent: anchors at the corners, zero size delta and
            // offset, unit scale.
            panel.localScale = new Vector3(1, 1, 1);

            panel.sizeDelta = new Vector2(0, 0);
            panel.anchorMin = new Vector2(0, 0);
            panel.anchorMax = new Vector2(1, 1);

            panel.anchoredPosition = new Vector2(0, 0);
        }
    }
}
