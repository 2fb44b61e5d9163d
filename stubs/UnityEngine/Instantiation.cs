// Stand-in for Unity's Instantiate (UnityEngine): copies a GameObject hierarchy (or an asset) and the
// serialized fields of its components as Unity's serializer would, re-pointing references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized and TypeAttributes.Serializable are what Unity reads

namespace UnityEngine
{
    internal static class Instantiation
    {
        static readonly object Skip = new object();   // "not serialized": the copy keeps its constructor's value
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> coreTypes = new HashSet<Type> {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
            typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject) };

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.suppress++;
            try
            {
                root = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                // Only position and rotation are set, and the local scale is copied unchanged;
                // when Unity instantiates in world space under a scaled parent, it also keeps the
                // world scale.
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent == null || worldSpace) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            }
            finally { Engine.suppress--; }
            Engine.RefreshTree(root);   // Awake + OnEnable if the copy is active in the scene
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.transform.GetType(), src.name) { layer = src.layer, tag = src.tag };
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = Engine.Construct(c.GetType(), go);
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)New(original.GetType());
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            // Only Awake is sent to a copied ScriptableObject; Unity's Instantiate also calls its
            // OnEnable.
            if (copy is ScriptableObject) Host.Send(copy, "Awake");
            return copy;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        // Fields as Unity serializes them: public or [SerializeField], not static, readonly or [NonSerialized]
        // (the stand-ins keep their components' inspector state the same way).
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in this stub; Unity's serializer, which Instantiate uses,
            // turns a null field of a serializable class into a new default instance and turns a
            // null array or list into an empty one.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is UnityEventBase ev) return ev.CopyFor(map);
            if (depth > 10 || !Serializable(t)) return Skip;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object x = CopyValue(a.GetValue(i), map, depth + 1);
                    if (x != Skip) copy.SetValue(x, i);
                }
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    object x = CopyValue(item, map, depth + 1);
                    copy.Add(x == Skip ? null : x);
                }
                return copy;
            }
            object result = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : New(t);
            CopyFields(v, result, map, depth + 1);
            return result;
        }
    }
}
