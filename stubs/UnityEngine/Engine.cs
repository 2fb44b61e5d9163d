// Stand-in for Unity's player loop internals (UnityEngine): the scene's GameObjects, when components get
// Awake/OnEnable/OnDisable, the Start and Update passes, end-of-frame Destroy and scene loading.
// Internal to the stand-ins; the example and tests drive it through Host.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static GameObject constructingOwner;   // read by Component's constructor
        internal static int prefabScope;                // > 0 inside Host.BuildingPrefabs
        internal static int suppress;                   // > 0 while a scene is built or a copy is made: no messages
        internal static string pendingScene;
        internal static string activeScene = "";

        static readonly List<GameObject> scene = new List<GameObject>();   // creation order
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();

        internal static Component Construct(Type type, GameObject owner)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
            GameObject saved = constructingOwner;
            constructingOwner = owner;
            try { return (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            finally { constructingOwner = saved; }
        }

        internal static void Register(GameObject go) { if (!go.prefab) scene.Add(go); }
        internal static List<GameObject> SceneObjects() => scene;   // read only; no user code runs while it is walked

        internal static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
        }

        static bool Live(GameObject go) => suppress == 0 && !go.prefab && !go.destroyed;

        // Brings one component's messages in line with its state: Awake once when first active, OnEnable when it
        // becomes active and enabled, OnDisable when it stops being so.
        internal static void Refresh(Component c)
        {
            GameObject go = c.gameObject;
            if (c.destroyed || go == null) return;
            if (!c.awoken && Live(go) && go.activeInHierarchy)
            {
                c.awoken = true;
                Message(c, "Awake");
            }
            bool run = !c.destroyed && c.awoken && Live(go) && go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            if (run && !c.running) { c.running = true; Message(c, "OnEnable"); }
            else if (!run && c.running) { c.running = false; Message(c, "OnDisable"); }
            if (c is MonoBehaviour mb && !go.activeInHierarchy) Coroutine.StopAll(mb);
        }

        internal static void RefreshObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Refresh(c);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            RefreshObject(go);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        static void Message(Component c, string message)
        {
            if (c is MonoBehaviour) Host.Send(c, message);
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.scaledTime + Math.Max(0f, delay)));
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < destroyQueue.Count; i++)
                    if (destroyQueue[i].Value <= Time.scaledTime + 1e-5) { due.Add(destroyQueue[i].Key); destroyQueue.RemoveAt(i--); }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c.running) { c.running = false; Message(c, "OnDisable"); }
                if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else
            {
                // Only OnDestroy is sent to a ScriptableObject here; Unity calls its OnDisable
                // first.
                if (obj is ScriptableObject) Host.Send(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        // The whole hierarchy: OnDisable for all, then OnDestroy for all, then it is gone.
        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c.running && !c.destroyed) { c.running = false; Message(c, "OnDisable"); }
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                    if (c.awoken && !c.destroyed) Message(c, "OnDestroy");
                }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                scene.Remove(g);
            }
            root.transform.parentRef?.children.Remove(root.transform);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            if (go.destroyed) return;
            all.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
        }

        internal static void DestroyScene()
        {
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && go.transform.parentRef == null) DestroyGameObject(go);
            scene.Clear();
        }

        // ---- the frame ----
        internal static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            DestroyScene();
            activeScene = name;
            if (Host.SceneBuilder == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no Host.SceneBuilder");
                return;
            }
            suppress++;
            try { Host.SceneBuilder(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { suppress--; }
            foreach (GameObject go in scene.ToArray()) RefreshObject(go);   // creation order, as a loaded scene
        }

        static List<MonoBehaviour> RunningBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.running) list.Add(mb);
            return list;
        }

        static bool StartIfNeeded(MonoBehaviour mb)
        {
            if (!mb.running || mb.destroyed) return false;
            if (!mb.started)
            {
                mb.started = true;
                Host.Send(mb, "Start");
            }
            return mb.running && !mb.destroyed;
        }

        internal static void StartPass()
        {
            foreach (MonoBehaviour mb in RunningBehaviours()) StartIfNeeded(mb);
        }

        internal static void UpdatePass()
        {
            foreach (MonoBehaviour mb in RunningBehaviours())
                if (StartIfNeeded(mb)) Host.Send(mb, "Update");
        }

        internal static void Reset()
        {
            pendingScene = null;
            suppress = 0;
            prefabScope = 0;
            DestroyScene();
            destroyQueue.Clear();
            Coroutine.Clear();
            activeScene = "";
        }
    }
}
