using System.Collections.Generic;
using StellarRaider.Example;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StellarRaider.Tests
{
    /// <summary>
    /// Starts a scene of the example the way the program does, with a seeded Random, no stored
    /// high scores, and the log kept for assertions.
    /// </summary>
    public static class Play
    {
        public static readonly List<string> Log = new List<string>();

        static Play()
        {
            Application.logMessageReceived += (message, stackTrace, type) => Log.Add($"{type}: {message}");
        }

        public static void Scene(string scene, int seed = 1)
        {
            PlayerPrefs.DeleteAll();
            Random.InitState(seed);
            Scenes.Load(scene);
            Log.Clear();
        }

        /// <summary>An empty world for objects built by hand, with the prefabs registered.</summary>
        public static void World(int seed = 1)
        {
            Prefabs.Build();
            Host.Reset();
            PlayerPrefs.DeleteAll();
            Random.InitState(seed);
            Log.Clear();
        }

        /// <summary>Adds a component and sets its inspector fields: Add&lt;T&gt;(go, "field", value, ...).</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        public static string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands) screen = Commands.Execute(command);
            return screen;
        }
    }
}
