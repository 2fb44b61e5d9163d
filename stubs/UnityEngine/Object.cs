// Stand-in for Unity's Object (UnityEngine): base of everything the engine owns. A destroyed object compares
// equal to null and is false; Instantiate, Destroy (end of frame or after a delay) and the Find* searches.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value ?? "";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // ---- Instantiate (see Instantiation.cs) ----
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object =>
            (T)Instantiation.Clone(original, parent, false, null, null);

        // ---- Destroy ----
        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);

        // ---- Find (active scene objects only) ----
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (go is T g) { found.Add(g); continue; }
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>(false);
            return all.Length > 0 ? all[0] : null;
        }
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }
}
