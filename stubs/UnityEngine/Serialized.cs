// Stand-in for the Unity engine's serialization rules and Instantiate: which fields a component keeps, and deep copies of GameObject trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's rules for serialized fields: public or [SerializeField], not static, not [NonSerialized], of a serializable type.
    /// </summary>
    internal static class Serialized
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        /// <summary>Fields the engine keeps for a type: every field of engine types, serialized fields of game types.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly && IsEngineType(t)) continue;
                    if (IsEngineType(t) ? !f.IsLiteral : IsSerializedField(f)) list.Add(f);
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (IsEngineType(t) && t.IsValueType) return true;
            return t.IsSerializable && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary>Gives null serialized strings, arrays, lists and serializable classes their empty values, as the engine does.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nested serializable classes get their empty values only down to eight levels here
            // (depths 0 to 7), fewer than the ten levels of nesting Unity's serializer goes to.
            if (depth > 7 || target == null) return;
            Type type = target.GetType();
            if (IsEngineType(type)) return;
            foreach (FieldInfo f in Fields(type))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type ft = f.FieldType;
                object value = null;
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType) value = Activator.CreateInstance(ft);
                else if (ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }
    }

    /// <summary>
    /// Instantiate: copies a GameObject tree with its components' kept fields, pointing references inside the tree at the copies.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map, false);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            Engine.TreeCreated(clone);
            return go != null ? (Object)clone : map[comp];
        }

        /// <summary>Copies the objects and components of a tree without running any script.</summary>
        internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, bool asset)
        {
            GameObject copy = new GameObject(source.name, asset);
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            Transform st = source.transform;
            if (st is RectTransform) copy._components[0] = copy.transform.ConvertToRect();
            map[st] = copy.transform;
            foreach (Component c in source._components.Skip(1))
            {
                if (c._destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st._children)
            {
                GameObject cg = CopyTree(child._gameObject, map, asset);
                cg.transform._parent = copy.transform;
                copy.transform._children.Add(cg.transform);
            }
            return copy;
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform ft)
            {
                Transform tt = (Transform)to;
                tt.localPosition = ft.localPosition;
                tt.localRotation = ft.localRotation;
                tt.localScale = ft.localScale;
                if (ft is RectTransform fr && tt is RectTransform tr)
                {
                    tr.anchorMin = fr.anchorMin;
                    tr.anchorMax = fr.anchorMax;
                    tr.pivot = fr.pivot;
                    tr.sizeDelta = fr.sizeDelta;
                }
                return;
            }
            if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
            foreach (FieldInfo f in Serialized.Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            // Past depth 7, a nested value is handed to the copy as the same reference rather than
            // copied, so a copy and its original share it; Unity's serializer instead goes to ten
            // levels of nesting.
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // Listeners added at run time are not copied: the copy's event starts with none.
            for (Type b = t; b != null; b = b.BaseType)
                if (b == typeof(Events.UnityEvent) || (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>)))
                    return Activator.CreateInstance(t);
            if (t.IsClass && t.IsSerializable && !Serialized.IsEngineType(t) && t.GetConstructor(Type.EmptyTypes) != null && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in Serialized.Fields(t))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
