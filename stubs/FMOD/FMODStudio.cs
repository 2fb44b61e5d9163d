// Stand-in for FMOD Studio's API (FMOD.Studio): EventInstance (handles, user data, pitch, parameters, pause, callbacks)
// and the Studio System. As FMOD's studio update does, the per-frame update (RuntimeManager hooks it to Host.FrameUpdated)
// sends the callbacks: CREATE_PROGRAMMER_SOUND after start, SOUND_STOPPED when the programmer sound ends (the event,
// a one-shot, stops with it), STOPPED after stop, DESTROY_PROGRAMMER_SOUND and DESTROYED once a released instance has
// stopped. No audio is played.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, STOPPED, STARTING, STOPPING }

    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        DESTROYED = 1u << 1,
        STOPPED = 1u << 5,
        CREATE_PROGRAMMER_SOUND = 1u << 7,
        DESTROY_PROGRAMMER_SOUND = 1u << 8,
        SOUND_STOPPED = 1u << 14,
        ALL = 0xFFFFFFFF,
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

    [StructLayout(LayoutKind.Sequential)]
    public struct PROGRAMMER_SOUND_PROPERTIES
    {
        public IntPtr sound;
        public int subsoundIndex;
    }

    public struct SOUND_INFO
    {
        public IntPtr name_or_data;
        public MODE mode;
        public CREATESOUNDEXINFO exinfo;
        public int subsoundindex;
    }

    public struct System
    {
        // No banks ship (they are art), so no audio table holds the key.
        public RESULT getSoundInfo(string key, out SOUND_INFO info)
        {
            info = default;
            return RESULT.ERR_EVENT_NOTFOUND;
        }
    }

    public struct EventInstance
    {
        public IntPtr handle;

        public EventInstance(IntPtr ptr) { handle = ptr; }

        private EventRegistry.Instance Find() => EventRegistry.Find(handle);

        public bool isValid() => Find() != null;

        public RESULT start()
        {
            EventRegistry.Instance e = Find();
            if (e == null) return RESULT.ERR_INVALID_HANDLE;
            if (e.stopPending) { e.stopPending = false; e.state = e.startPending ? PLAYBACK_STATE.STARTING : PLAYBACK_STATE.PLAYING; }
            else if (e.state == PLAYBACK_STATE.STOPPED) { e.startPending = true; e.state = PLAYBACK_STATE.STARTING; }
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            EventRegistry.Instance e = Find();
            if (e == null) return RESULT.ERR_INVALID_HANDLE;
            if (e.state != PLAYBACK_STATE.STOPPED) { e.stopPending = true; e.state = PLAYBACK_STATE.STOPPING; }
            return RESULT.OK;
        }

        // Applies a change to a live instance; an invalid handle changes nothing.
        private RESULT With(Action<EventRegistry.Instance> change)
        {
            EventRegistry.Instance e = Find();
            if (e == null) return RESULT.ERR_INVALID_HANDLE;
            change(e);
            return RESULT.OK;
        }

        public RESULT release() => With(e => e.released = true);

        public RESULT setPaused(bool paused) => With(e => e.paused = paused);

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL)
            => With(e => { e.callback = callback; e.mask = callbackmask; });

        public RESULT setUserData(IntPtr userdata) => With(e => e.userData = userdata);

        public RESULT getUserData(out IntPtr userdata)
        {
            EventRegistry.Instance e = Find();
            userdata = e?.userData ?? IntPtr.Zero;
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            EventRegistry.Instance e = Find();
            state = e?.state ?? PLAYBACK_STATE.STOPPED;
            return e == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => With(e => { });

        public RESULT setPitch(float pitch) => With(e => { });

        // No banks ship, so every parameter name is accepted.
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
            => With(e => e.parameters[name] = value);

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            EventRegistry.Instance e = Find();
            if (e == null) return RESULT.ERR_INVALID_HANDLE;
            return e.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
        }
    }

    // The live event instances by handle, and the per-frame update that plays them and sends their callbacks.
    internal static class EventRegistry
    {
        internal class Instance
        {
            public IntPtr handle;
            public EVENT_CALLBACK callback;
            public EVENT_CALLBACK_TYPE mask;
            public IntPtr userData;
            public bool paused, startPending, stopPending, released;
            public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            public Dictionary<string, float> parameters = new Dictionary<string, float>();
            public IntPtr properties;      // PROGRAMMER_SOUND_PROPERTIES memory, once CREATE_PROGRAMMER_SOUND was sent
            public bool soundPlaying;
            public float soundLeft;        // seconds of the programmer sound still to play
        }

        private static readonly List<Instance> live = new List<Instance>();

        public static Instance Find(IntPtr handle)
        {
            if (handle == IntPtr.Zero) return null;
            foreach (Instance e in live) if (e.handle == handle) return e;
            return null;
        }

        public static EventInstance Create()
        {
            var e = new Instance { handle = Handles.Next() };
            live.Add(e);
            return new EventInstance(e.handle);
        }

        public static void Update(float unscaledDeltaTime)
        {
            foreach (Instance e in live.ToArray())
            {
                if (e.startPending)
                {
                    e.startPending = false;
                    e.state = PLAYBACK_STATE.PLAYING;
                    CreateProgrammerSound(e);
                }
                else if (e.soundPlaying && !e.paused && e.state == PLAYBACK_STATE.PLAYING)
                {
                    e.soundLeft -= unscaledDeltaTime;
                    if (e.soundLeft <= 1e-5f) // a little slack for float frame steps
                    {
                        e.soundPlaying = false;
                        Send(e, EVENT_CALLBACK_TYPE.SOUND_STOPPED, IntPtr.Zero);
                        e.stopPending = true;
                    }
                }

                if (e.stopPending)
                {
                    e.stopPending = false;
                    e.state = PLAYBACK_STATE.STOPPED;
                    if (e.soundPlaying) { e.soundPlaying = false; Send(e, EVENT_CALLBACK_TYPE.SOUND_STOPPED, IntPtr.Zero); }
                    Send(e, EVENT_CALLBACK_TYPE.STOPPED, IntPtr.Zero);
                }

                if (e.released && e.state == PLAYBACK_STATE.STOPPED && !e.startPending)
                {
                    if (e.properties != IntPtr.Zero) Send(e, EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND, e.properties);
                    Send(e, EVENT_CALLBACK_TYPE.DESTROYED, IntPtr.Zero);
                    live.Remove(e);
                    if (e.properties != IntPtr.Zero) Marshal.FreeHGlobal(e.properties);
                    e.properties = IntPtr.Zero;
                }
            }
        }

        // Asks the callback for the programmer sound; the sound written back plays for its length (none: silence).
        private static void CreateProgrammerSound(Instance e)
        {
            if (e.callback == null || (e.mask & EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND) == 0) return;
            if (e.properties != IntPtr.Zero) Send(e, EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND, e.properties); // restarted
            else e.properties = Marshal.AllocHGlobal(Marshal.SizeOf<PROGRAMMER_SOUND_PROPERTIES>());
            Marshal.StructureToPtr(new PROGRAMMER_SOUND_PROPERTIES { subsoundIndex = -1 }, e.properties, false);
            Send(e, EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND, e.properties);
            PROGRAMMER_SOUND_PROPERTIES written = Marshal.PtrToStructure<PROGRAMMER_SOUND_PROPERTIES>(e.properties);
            e.soundPlaying = Sound.TryGetLength(written.sound, out e.soundLeft);
        }

        // An exception thrown by a callback is logged, as Unity logs one from a native callback; the update goes on.
        private static void Send(Instance e, EVENT_CALLBACK_TYPE type, IntPtr parameters)
        {
            if (e.callback == null || (e.mask & type) == 0) return;
            try { e.callback(type, e.handle, parameters); }
            catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
        }
    }
}
