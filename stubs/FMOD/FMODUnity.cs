// Stand-in for FMOD's Unity integration (FMODUnity): EventReference, RuntimeManager (creates event instances and runs
// FMOD's studio update each frame, hooked to Host.FrameUpdated), RuntimeUtils and EmitterGameEvent.
using System;
using UnityEngine;

namespace FMODUnity
{
    // What the inspector stores for an event; default (unassigned) when no event is chosen.
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy }

    public static class RuntimeManager
    {
        static RuntimeManager()
        {
            Host.FrameUpdated += Update;
        }

        public static FMOD.System CoreSystem => default;

        public static FMOD.Studio.System StudioSystem => default;

        // No banks ship, so every path makes an instance (a programmer sound, or silence).
        public static FMOD.Studio.EventInstance CreateInstance(string path) => FMOD.Studio.EventRegistry.Create();

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference) => CreateInstance(eventReference.Path);

        private static void Update() => FMOD.Studio.EventRegistry.Update(Time.unscaledDeltaTime);
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 pos) => new FMOD.ATTRIBUTES_3D
        {
            position = new FMOD.VECTOR { x = pos.x, y = pos.y, z = pos.z },
            forward = new FMOD.VECTOR { z = 1f },
            up = new FMOD.VECTOR { y = 1f },
        };
    }
}
