/*
 * Plays spoken dialogue one line at a time. Player barks, captain lines and greetings are queued
 * as subtitle text plus a sound key, and the next line starts only when none is playing. Each line
 * creates an FMOD Studio event from eventPath, and a static callback builds its programmer sound
 * from the line's key, found through a GCHandle stored as the event's user data. The callback
 * records the latest event state, which checkQueue reads to decide when a line has ended, with a
 * timeout as a backstop. Game pause is mirrored onto the playing event, and the subtitle shows
 * only while a line plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FMOD;
using FMODUnity;
using FMOD.Studio;
using StellarRaider.Management;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace StellarRaider.Dialogue
{
    public class DialogueManager : MonoBehaviour
    {
        [SerializeField] private DialogueAsset DialogueAsset;
        [SerializeField] private PlayerDialogueAsset PlayerDialogueAsset;
        [SerializeField] private Actor playerActor;
        [SerializeField] private GameObject subTitleHolder;
        [SerializeField] private  TMP_Text  subTitleLine;

        /// <summary>
        /// Set by the first manager to wake; any later manager removes its own component in Awake.
        /// </summary>
        public static DialogueManager Instance { get; private set; }

        /// <summary>
        /// Only repeats of the same bark moment are held back within this window; a different
        /// moment can be queued straight away.
        /// </summary>
        [SerializeField]
        [Tooltip("Measured in seconds")] private float playerBarkBackoffTime = 10f;
        private float timeLastPlayerBarkQueued;
        private PlayerBarkMoment lastPlayerBark = PlayerBarkMoment.Uninitalised;

        /// <summary>
        /// The same moment queued again within playerBarkBackoffTime seconds is dropped. The moment
        /// and time are recorded before the line lookup, so a moment with no line also starts the
        /// backoff. The file key joins moment, line index and the player's voice, so moment M,
        /// index 2 and voice V give M_2_V.
        /// </summary>
        public void QueuePlayerDialogue(PlayerBarkMoment moment)
        {

            if (lastPlayerBark == moment && timeLastPlayerBarkQueued + playerBarkBackoffTime > Time.time)
            {
                Debug.LogWarning($"Will not queue {moment} because it was just queued");
                return;
            }

            lastPlayerBark = moment;
            timeLastPlayerBarkQueued = Time.time;
            var lineFile = PlayerDialogueAsset.GetLineForMoment(moment);

            if(lineFile == null)
            {
                Debug.LogWarning($"Could not find this moment, {moment}");
                return;
            }

            dialogueQueue.Enqueue(new Dialogue
            {
                isPlayer = true,
                subtitleLine = $"Player: {lineFile.Item1}",
                fileKey = moment + "_" + lineFile.Item2 + "_" + playerActor.actorVoice
            });
        }

        /// <summary>
        /// Captain lines have no backoff. Their key has the same moment, index and voice shape as
        /// player barks.
        /// </summary>
        public void QueueCaptainDialogue(Actor captainsVoice, string captainsName, DialogueMoment moment)
        {
            var lineFile = DialogueAsset.GetLineForMoment(moment);

            if (lineFile == null)
            {
                Debug.LogWarning($"Could not find this moment, {moment}");
                return;
            }

            dialogueQueue.Enqueue(new Dialogue
            {
                isPlayer = false,
                subtitleLine = $"{captainsName}: {lineFile.Item1}",
                fileKey = moment + "_" + lineFile.Item2 + "_" + captainsVoice.actorVoice
            });
            // Clearing the last bark lets the player repeat the same bark right after a captain
            // speaks.
            lastPlayerBark = PlayerBarkMoment.Uninitalised;
        }

        /// <summary>
        /// Skips the line lookup: the subtitle comes from the ship's greeting line and the key from
        /// its ship name.
        /// </summary>
        internal void QueueCaptainGreetings(AI.AICargoController ship)
        {
            dialogueQueue.Enqueue(new Dialogue()
            {
                isPlayer = false,
                subtitleLine = $"{ship.CaptainName}: {ship.CaptainGreetingLine}",
                fileKey = $"Captain_Greeting_{ship.ShipName}"
            });
        }

        /// <summary>
        /// For a duplicate, only this component is destroyed, not its GameObject.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }

      
        }

        /// <summary>
        /// The queue is static and outlives any manager, so this drops lines left by an earlier
        /// manager, and also any lines queued before this Start runs. Storing the callback delegate
        /// in a field keeps it referenced for as long as the manager lives, while FMOD holds it.
        /// </summary>
        void Start()
        {
            dialogueQueue.Clear();

            dialogueCallback = DialogueEventCallback;
        }

        /// <summary>
        /// FMOD Studio event path used to create every dialogue instance.
        /// </summary>
        [SerializeField] private string eventPath = "event:/Dialogue/Dialogue";
        /// <summary>
        /// One queued line: its subtitle text and the key its programmer sound is built from.
        /// </summary>
        private class Dialogue
        {
            public bool isPlayer;
            public string subtitleLine;
            public string fileKey;
        };
    /// <summary>
    /// Static, and so shared by every manager; there can be only one manager at a time anyway.
    /// </summary>
    private static Queue<Dialogue> dialogueQueue = new Queue<Dialogue>();
    /// <summary>
    /// The line now playing, or null; it is static like the queue.
    /// </summary>
    private static EventInstanceData currentlyPlayingMoment = null;

    /// <summary>
    /// Runs every frame: starts the next line only when nothing is playing, then ends the current
    /// line once its sound has stopped or after watchdogTimeout seconds.
    /// </summary>
    private void checkQueue()
        {
            if (currentlyPlayingMoment == null && dialogueQueue.Any())
            {
                // The subtitle appears as the line starts, before FMOD has reported anything about
                // it.
                var newMoment = dialogueQueue.Dequeue();
                currentlyPlayingMoment = PlayFile(newMoment.fileKey);
                setSubtitle(newMoment.subtitleLine);

                // A line started while the game is paused waits, paused, for the resume.
                if (isGamePaused)
                {
                    currentlyPlayingMoment.eventInstance.setPaused(true);
                }
            }

            // The callback type is written from FMOD's callback, so this sees whatever type
            // arrived last; STOPPED or DESTROYED may follow SOUND_STOPPED in the same update.
            if (currentlyPlayingMoment != null && !IsVoicePlaying(currentlyPlayingMoment))
            {
                currentlyPlayingMoment = null;
                setSubtitle(null);
            }

            // Watchdog for a sound that never reports stopping; startTime uses Time.time, which
            // stands still while the game is paused, so time spent paused does not count.
            if (currentlyPlayingMoment != null && Time.time - currentlyPlayingMoment.startTime > watchdogTimeout)
            {
                try
                {
                    currentlyPlayingMoment.eventInstance.stop(STOP_MODE.IMMEDIATE);
                }
                catch (Exception)
                {
                    throw;
                }
                // Clearing the slot here lets the next queued line start on the following frame.
                currentlyPlayingMoment = null;
                setSubtitle(null);
                Debug.LogWarning("Dialogue file failed to stop on its own.");
            }
        }

        /// <summary>
        /// null hides the subtitle holder and empties its text; any other value shows it with that
        /// text.
        /// </summary>
        private void setSubtitle(string subtitleLine)
        {
            if (subtitleLine == null)
            {
                subTitleHolder.SetActive(false);
                subTitleLine.text = string.Empty;
                return;
            }

            subTitleHolder.SetActive(true);
            subTitleLine.text = subtitleLine;
        }

        /// <summary>
        /// Seconds a line may run before it is stopped by force, so longer recordings are cut off
        /// at this point.
        /// </summary>
        [SerializeField]
        private float watchdogTimeout = 8f;

        /// <summary>
        /// The last pause state seen, so that each pause or resume is sent to FMOD once, on the
        /// change.
        /// </summary>
        private bool isGamePaused = false;

        /// <summary>
        /// checkQueue runs first, so a line started while isGamePaused is already true is paused
        /// there. The code below then handles pause changes for the line that is playing.
        /// </summary>
        void Update()
        {
            checkQueue();

            if (GameManager.IsPaused && !isGamePaused)
            {
                isGamePaused = true;

                if(currentlyPlayingMoment != null)
                {
                    currentlyPlayingMoment.eventInstance.setPaused(true);
                }

                return;
            }

            if (!GameManager.IsPaused && isGamePaused)
            {
                isGamePaused = false;

                if(currentlyPlayingMoment != null)
                {
                    currentlyPlayingMoment.eventInstance.setPaused(false);
                }
                return;
            }
        }

        /// <summary>
        /// Starting and then releasing lets FMOD destroy the instance on its own once it stops.
        /// That raises the DESTROYED callback, which frees the handle, and the instance handle
        /// stays usable until then. startTime feeds the watchdog in checkQueue.
        /// </summary>
        private EventInstanceData PlayFile(string assetKey)
        {
            EventInstanceData eventInstance;
            loadDialogue(assetKey, out eventInstance);

            // Start the event instance
            eventInstance.eventInstance.start();

            // Release the event instance
            eventInstance.eventInstance.release();

            eventInstance.startTime = Time.time;

            return eventInstance;
        }

        private static PLAYBACK_STATE state;
        private FMOD.Studio.EVENT_CALLBACK dialogueCallback;

        /// <summary>
        /// Judged from the last callback type FMOD recorded: SOUND_STOPPED, STOPPED or DESTROYED
        /// each counts as finished.
        /// </summary>
        private bool IsVoicePlaying(EventInstanceData data)
        {
            if(data.voiceData.eventCallbackType == FMOD.Studio.EVENT_CALLBACK_TYPE.SOUND_STOPPED
                || data.voiceData.eventCallbackType == FMOD.Studio.EVENT_CALLBACK_TYPE.STOPPED
                || data.voiceData.eventCallbackType == FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROYED)
            {
                return false;
            }

            data.eventInstance.getPlaybackState(out state);
            return data.voiceData.eventCallbackType != FMOD.Studio.EVENT_CALLBACK_TYPE.SOUND_STOPPED;
        }

        /// <summary>
        /// Stops a still-playing line at once and clears the static slot. Queued lines stay until
        /// the next manager's Start clears them.
        /// </summary>
        private void OnDestroy()
        {
            if (currentlyPlayingMoment != null)
            {
                if (IsVoicePlaying(currentlyPlayingMoment))
                {
                    currentlyPlayingMoment.eventInstance.stop(STOP_MODE.IMMEDIATE);
                }

                currentlyPlayingMoment = null;
            }
        }

        /// <summary>
        /// Builds the per-line state: a VoiceData holding the key, a new event instance and the
        /// callback. Nothing plays until PlayFile starts it.
        /// </summary>
        private void loadDialogue(string assetKey, out EventInstanceData eventInstance)
        {
            var voiceData = new VoiceData();
            voiceData.key = assetKey;
            // The handle keeps the voice data so FMOD can hand it back through user data; it is
            // freed in the DESTROYED callback.
            var voiceDataHandler = GCHandle.Alloc(voiceData);
            var instanceData = new EventInstanceData
            {
                voiceData = voiceData,
                voiceDataHandle = voiceDataHandler,
                eventInstance = RuntimeManager.CreateInstance(eventPath)
            };

            instanceData.eventInstance.setCallback(dialogueCallback);
            instanceData.eventInstance.setUserData(GCHandle.ToIntPtr(instanceData.voiceDataHandle));
            Debug.Log($"Event crated for {voiceData.key}");

            eventInstance = instanceData;
        }

        /// <summary>
        /// Static and marked for ahead-of-time compilation so native FMOD can call it. It finds its
        /// line only through the instance's user data, and it returns OK for every callback type.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(FMOD.Studio.EVENT_CALLBACK))]
        static FMOD.RESULT DialogueEventCallback(FMOD.Studio.EVENT_CALLBACK_TYPE type, IntPtr instancePtr, IntPtr parameterPtr)
        {
            FMOD.Studio.EventInstance instance = new FMOD.Studio.EventInstance(instancePtr);
            instance.getUserData(out IntPtr voicePtr);
            GCHandle voiceDataHandle = GCHandle.FromIntPtr(voicePtr);
            VoiceData voiceData = voiceDataHandle.Target as VoiceData;

            // Every callback type is recorded on the entry of the instance it came from.
            voiceData.eventCallbackType = type;
            string strData = voiceData.key;

            switch (type)
            {
                case FMOD.Studio.EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND:
                    {
                        // Both branches use these flags; the table branch adds the mode stored
                        // with the sound.
                        var mode = MODE.LOOP_NORMAL | MODE.CREATECOMPRESSEDSAMPLE;
                        var programSoundProperties = (PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(PROGRAMMER_SOUND_PROPERTIES));

                        // A key containing a dot is treated as a file under streaming assets and
                        // loaded whole, with subsound index -1. Any other key is looked up by name
                        // in FMOD's loaded audio tables.
                        if (strData.Contains("."))
                        {
                            FMOD.Sound tempSound;
                            var result = RuntimeManager.CoreSystem.createSound($"{Application.streamingAssetsPath}/{strData}", mode, out tempSound);

                            if (result == FMOD.RESULT.OK)
                            {
                                programSoundProperties.sound = tempSound.handle;
                                programSoundProperties.subsoundIndex = -1;
                                // Writing the struct back is what hands the sound to FMOD; if
                                // creation fails, nothing is written back.
                                Marshal.StructureToPtr(programSoundProperties, parameterPtr, false);
                            }
                        }
                        else
                        {
                            SOUND_INFO soundInfo;
                            // A failed lookup only logs and breaks out, leaving the programmer
                            // sound unset.
                            FMOD.RESULT result = RuntimeManager.StudioSystem.getSoundInfo(strData, out soundInfo);

                            if (result != FMOD.RESULT.OK) 
                            {
                                Debug.LogWarning($"Failed to get soundInfo.{result}");
                                break;
                            }

                            FMOD.Sound tempSound;
                            result = RuntimeManager.CoreSystem.createSound(soundInfo.name_or_data, mode | soundInfo.mode, ref soundInfo.exinfo, out tempSound);

                            if (result == FMOD.RESULT.OK)
                            {
                                programSoundProperties.sound = tempSound.handle;
                                programSoundProperties.subsoundIndex = soundInfo.subsoundindex;
                                Marshal.StructureToPtr(programSoundProperties, parameterPtr, false);
                            }
                            else
                            {
                                Debug.LogWarning($"Failed whilst creating sound.{result}");
                            }
                        }
                    }
                    break;
                case FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND:
                    {
                        // Releases the sound that was made for this instance once FMOD asks for it
                        // to be destroyed.
                        var programSoundProperties = (PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(PROGRAMMER_SOUND_PROPERTIES));
                        var tempSound = new FMOD.Sound(programSoundProperties.sound);
                        tempSound.release();
                    }
                    break;
                case FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROYED:
                    // This is the last callback for the instance; freeing the handle here lets the
                    // VoiceData be collected once nothing else refers to it.
                    voiceDataHandle.Free();
                    break;
            }
            return FMOD.RESULT.OK;
        }

        /// <summary>
        /// Shared between the managed side and the callback: the key to load and the most recent
        /// callback type.
        /// </summary>
        private class VoiceData
        {
            public string key;
            public EVENT_CALLBACK_TYPE eventCallbackType;
        };

        /// <summary>
        /// Everything kept for the playing line: its VoiceData, the handle to free, the FMOD
        /// instance and the time the line started.
        /// </summary>
        private class EventInstanceData
        {
            public VoiceData voiceData;
            public GCHandle voiceDataHandle;
            public EventInstance eventInstance;
            public float startTime;
        }
    }
}
