// Stand-in for FMOD's StudioEventEmitter (FMODUnity): a component that plays one event (Play, Stop, SetParameter),
// started on Start or stopped on destroy when PlayEvent/StopEvent say so.
using UnityEngine;
using FMOD.Studio;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;

        private EventInstance instance;

        // Made on first use, so it can be set up (pitch, parameters) before Play.
        public EventInstance EventInstance
        {
            get
            {
                if (!instance.isValid()) instance = RuntimeManager.CreateInstance(EventReference.Path);
                return instance;
            }
        }

        public void Play() => EventInstance.start();

        // Stops with fade-out and releases the instance; the next use makes a new one.
        public void Stop()
        {
            if (!instance.isValid()) return;
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
            instance = default;
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false) =>
            EventInstance.setParameterByName(name, value, ignoreseekspeed);

        private void Start() => HandleGameEvent(EmitterGameEvent.ObjectStart);

        private void OnDestroy() => HandleGameEvent(EmitterGameEvent.ObjectDestroy);

        private void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent) Play();
            if (StopEvent == gameEvent) Stop();
        }
    }
}
