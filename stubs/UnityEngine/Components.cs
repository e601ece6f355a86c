// Stand-in for the Unity engine's built-in components (camera, colliders, renderers, animation, particles, audio): they keep the values the game sets; the camera and Physics.Raycast compute for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera; maps between screen and world through its position and size.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float depth;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private float UnitsPerPixel
        {
            get { return orthographicSize * 2f / Screen.height; }
        }

        /// <summary>
        /// Always maps with orthographic math and ignores the orthographic flag, fieldOfView and
        /// the camera's rotation. Unity projects through a perspective camera when orthographic is
        /// false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f, (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            return ScreenPointToRay(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, transform.forward);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    /// <summary>Raycasts along the camera's view: a ray hits the enabled colliders whose bounds hold its x and y.</summary>
    public static class Physics
    {
        /// <summary>
        /// A collider counts as hit when the ray origin's x and y fall inside its bounds. The
        /// distance is taken to the plane of the bounds' centre along z, so the ray's x and y
        /// direction and the bounds' faces play no part. Unity intersects the ray with the
        /// collider's shape. The default mask of -1 includes every layer, while Unity's default
        /// skips the Ignore Raycast layer. The hits come sorted by distance here, but Unity gives
        /// RaycastAll hits in no set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (ray.origin.x < b.min.x || ray.origin.x > b.max.x || ray.origin.y < b.min.y || ray.origin.y > b.max.y) continue;
                float distance = ray.direction.z != 0f ? (b.center.z - ray.origin.z) / ray.direction.z : 0f;
                if (distance < 0f || distance > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = distance, point = new Vector3(ray.origin.x, ray.origin.y, b.center.z) });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return RaycastAll(ray, maxDistance, layerMask).Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    /// <summary>A box collider: its bounds are its centre and size scaled and placed by its transform.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial;
        public int sortingOrder;

        /// <summary>
        /// These bounds are just the position and lossy scale of the transform. Unity gives the
        /// bounds of the mesh or sprite being drawn.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>A particle system: playing is a flag; nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play() { _playing = true; }
        public void Play(bool withChildren) { _playing = true; }
        public void Stop() { _playing = false; }
        public void Stop(bool withChildren) { _playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public struct AnimatorStateInfo
    {
        internal int _hash;
        internal float _length;

        public float length { get { return _length; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == _hash; }
    }

    /// <summary>An animator: keeps its parameters and the state last played; no clip is run, so a trigger's state ends at once.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        /// <summary>The state machine behaviours of its controller, as its prefab names them (no controller asset ships).</summary>
        internal StateMachineBehaviour[] _behaviours = new StateMachineBehaviour[0];
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string CurrentState { get; private set; }

        /// <summary>
        /// Gives string.GetHashCode, which on .NET can differ from one process to the next. Unity's
        /// hash for a given name does not change.
        /// </summary>
        public static int StringToHash(string name)
        {
            return name == null ? 0 : name.GetHashCode();
        }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        /// <summary>
        /// Every controller behaviour gets OnStateEnter at once, with the state last played and a
        /// length of zero. Unity enters states only through the controller's transitions, during a
        /// later animator update.
        /// </summary>
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            foreach (StateMachineBehaviour behaviour in _behaviours) behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        public bool GetBool(string name)
        {
            object v;
            return _parameters.TryGetValue(name, out v) && v is bool b && b;
        }

        public void Play(string stateName) { CurrentState = stateName; }
        public void Play(string stateName, int layer) { CurrentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { CurrentState = stateName; }

        /// <summary>The controller's state machine behaviour of type T, or null.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return _behaviours.OfType<T>().FirstOrDefault();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { _hash = StringToHash(CurrentState), _length = 0f };
        }
    }

    public enum QueueMode
    {
        CompleteOthers,
        PlayNow
    }

    public class AnimationState
    {
        public string name;
        public bool enabled;
        public float weight;
        public float speed = 1f;
        public float time;
        public float length;
        public float normalizedTime;
    }

    /// <summary>The legacy animation component: clips have no length, so nothing stays playing.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!_states.TryGetValue(name, out s)) _states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public bool isPlaying
        {
            get { return false; }
        }

        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void CrossFade(string animation) { }
        public void CrossFade(string animation, float fadeLength) { }
        public AnimationState PlayQueued(string animation) { return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return this[animation]; }
        public void Stop() { }
        public void Stop(string name) { }
        public AnimationClip GetClip(string name) { return clip != null && clip.name == name ? clip : null; }

        public IEnumerator GetEnumerator()
        {
            return _states.Values.GetEnumerator();
        }
    }

    /// <summary>An audio source: keeps its clip, volume and flags; plays nothing on this host, and logs what it would play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>
        /// isPlaying stays false after Play here. In Unity it is true while the clip plays.
        /// </summary>
        public void Play()
        {
            _playing = false;
            Debug.Log("AudioSource.Play: " + (clip != null ? clip.name : "no clip") + (mute ? " (muted)" : ""));
        }
        public void Stop() { _playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
