// Stand-in for Unity's GameObject (UnityEngine): a named, layered, tagged holder of components with a
// Transform; SetActive sends OnEnable/OnDisable down the hierarchy (Awake on first activation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;          // a prefab asset (Host.BuildingPrefabs): never in the scene, never messaged
        bool activeSelfFlag = true;
        Transform transformRef;

        /// <summary>
        /// Any int is kept here; Unity's layer setter accepts only 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here; Unity's tag setter throws a UnityException for a tag not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(typeof(Transform), name) { }
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            prefab = Engine.prefabScope > 0;
            transformRef = (Transform)Engine.Construct(transformType, this);
            components.Add(transformRef);
            Engine.Register(this);
        }

        public Transform transform => transformRef;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object is ignored here; Unity throws a MissingReferenceException when
            // SetActive is called on one.
            if (destroyed || activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transformRef;
            if (type == typeof(RectTransform))
            {
                if (transformRef is RectTransform r) return r;
                var rect = (RectTransform)Engine.Construct(type, this);
                transformRef.ReplaceWith(rect);
                components[components.IndexOf(transformRef)] = rect;
                transformRef = rect;
                return rect;
            }
            Component c = Engine.Construct(type, this);
            components.Add(c);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transformRef.children.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (c is T found) return found;
            }
            return default;
        }
    }
}
