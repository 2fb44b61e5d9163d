// Stand-in for the Unity editor/player that hosts the game (UnityEngine): the example and the tests drive
// frames, build scenes and prefabs, register assets and set inspector fields through these hooks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        public static Action<string> SceneBuilder;
        public static bool QuitRequested { get; internal set; }
        public static event Action FrameUpdated;
        internal static readonly Dictionary<string, Object> RegisteredResources = new Dictionary<string, Object>();

        // One frame: time, pending scene load, Start, Update, coroutines, FrameUpdated, end-of-frame destroys.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Engine.LoadPendingScene();
            Engine.StartPass();
            Engine.UpdatePass();
            Coroutine.RunFrame();
            try { FrameUpdated?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Engine.ProcessDestroys();
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            if (deltaTime <= 0f) throw new ArgumentOutOfRangeException(nameof(deltaTime));
            for (double passed = 0; passed + 1e-6 < seconds; passed += deltaTime) Step(deltaTime);
        }

        public static IDisposable BuildingPrefabs()
        {
            Engine.prefabScope++;
            return new PrefabScope();
        }
        sealed class PrefabScope : IDisposable
        {
            bool disposed;
            public void Dispose() { if (!disposed && Engine.prefabScope > 0) Engine.prefabScope--; disposed = true; }
        }

        public static void RegisterResource(string path, Object asset) => RegisteredResources[path] = asset;

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            QuitRequested = false;
        }
    }
}
