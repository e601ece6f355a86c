// Stand-in for the Unity engine's assets (sprites, textures, clips, materials, text assets, curves) and script attributes: blank values that keep what is set.
using System;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>A blank texture of a given size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D() : this(64, 64)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>Nothing is drawn on this host, so the pixels are not kept.</summary>
        public void SetPixels(Color[] colors)
        {
        }

        public void Apply()
        {
        }
    }

    /// <summary>A blank sprite: a texture, a rectangle and a pivot.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            // The centre stays at the origin whatever the pivot, unlike Unity, where the bounds
            // shift with the pivot; a 64 by 64 rect at 100 pixels per unit gives a size of 0.64 by
            // 0.64.
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }

        internal Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0, 0, 64, 64);
            pivot = new Vector2(32, 32);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot is kept exactly as passed, unlike Unity, which takes it as a fraction of
            // the rect and reports it in pixels.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>A material that keeps its colour and texture.</summary>
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material()
        {
        }

        public Material(Material source)
        {
            if (source == null) return;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        /// <summary>
        /// The value is dropped in this stub, unlike Unity, which sets the named shader property on
        /// the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    /// <summary>A text or binary resource.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        /// <summary>A fresh copy of the contents on every read, as the engine gives.</summary>
        public byte[] bytes
        {
            get { return (byte[])_bytes.Clone(); }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve of keys, evaluated by linear interpolation; with no keys it is the line from (0,0) to (1,1).</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // The two keys give a straight line here, unlike Unity, whose EaseInOut curve is flat
            // at both ends and eases between them.
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return Mathf.Clamp01(time);
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public abstract class ScriptableObject : Object
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    /// <summary>Components the engine adds alongside this one.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type Type0 { get; }
        public Type Type1 { get; }

        public RequireComponent(Type requiredComponent)
        {
            Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            Type0 = requiredComponent;
            Type1 = requiredComponent2;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>The field's earlier name in saved data.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}
