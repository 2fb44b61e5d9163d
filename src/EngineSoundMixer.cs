/*
 * Drives an FMOD engine-sound event from the parent Ship. The event plays while this component is
 * enabled and stops when it is disabled or destroyed, and each frame the ship's throttle and boost
 * state are pushed to the event's Throttle and Booster parameters.
 */
using FMODUnity;
using UnityEngine;
using StellarRaider.Ships;

public class EngineSoundMixer : MonoBehaviour
{
    [SerializeField]
    private StudioEventEmitter emmitter;
    [Range(-24, 5)]
    [SerializeField]
    private float pitch;

    Ship ship;
    float throttle;
    bool boosterOn;
    float booster;

    private void Awake() {
        ship = GetComponentInParent<Ship>();
        if(ship == null) {
            Debug.LogError("Could not find ship for this engine sound");
        }
    }

    private void OnEnable() {
        // Play makes the event instance, and the pitch set straight after it still reaches the
        // event before its first update, so the event starts at the configured pitch.
        emmitter.Play();
        SetPitch();
    }

    private void OnDisable() {
        emmitter.Stop();
    }

    public void StopEngine() {
        emmitter.Stop();
    }

    private void OnDestroy() {
        emmitter.Stop();
    }

    void Update()
    {
        // Throttle is sent only when it changes, and as its absolute value, so reverse throttle
        // sounds like the same amount forward.
        if (throttle != ship.ThrottlePosition) {
            throttle = ship.ThrottlePosition;
            emmitter.SetParameter("Throttle", Mathf.Abs(throttle)) ;
        }

        // boosterOn remembers what was last sent, so Booster is set only on entering or leaving
        // Boost.
        if (
            ship.EngineMode == EngineMode.Boost && !boosterOn) {
            boosterOn = true;
            emmitter.SetParameter("Booster", 1);
        }
        else if( 
                ship.EngineMode != EngineMode.Boost && boosterOn) {
            boosterOn = false;
            emmitter.SetParameter("Booster", 0);
        }
    }

    /// <summary>
    /// Also runs from the inspector's context menu, which reapplies the pitch field to the playing
    /// event.
    /// </summary>
    [ContextMenu("Update Pitch")]
    void SetPitch() {
        emmitter.EventInstance.setPitch(pitch);
    }
}
