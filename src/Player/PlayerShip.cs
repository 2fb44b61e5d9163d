using StellarRaider.Ships;
using StellarRaider.Ships.Stats;
using System;
using UnityEngine;

namespace StellarRaider.Player
{
    /// <summary>
    /// This is derived from StellarRaider.Ships.Ship.  It takes input from the user to control the ship.
    /// </summary>
    public class PlayerShip : Ship
    {
        [Header("=== Ship Movement Settings ===")]
        [SerializeField] protected float pitchTorque = 75f;
        [SerializeField] protected float yawTorque = 60f;
        [SerializeField] protected float rollTorque = 60f;

        [Header("=== Player Settings ===")]
        [SerializeField, Range(0.01f, 1), Tooltip("Smaller number means that it takes longer for the thottle to changes.")] private float throttleSensitivity = 0.5f;

        private float throttleInputLastFrame;
        private float throttleChange;
        private float roll1D;
        private float pitch1D;
        private float yaw1D;
        private bool cancelBoost;

        /// <summary>
        /// Only subscribes to stat changes; base.OnEnable is not called here, while OnDisable does
        /// call the base.
        /// </summary>
        protected override void OnEnable()
        {
            Stat.LevelChanged += Stat_LevelChanged;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Stat.LevelChanged -= Stat_LevelChanged;
        }

        /// <summary>
        /// Called when the stats have change. This then updates the current stat values like speed.
        /// </summary>
        void Stat_LevelChanged(int newLevel, bool passive)
        {
            UpdateStats();
        }
        
        /// <summary>
        /// Sets mouse / keyboard / gamepad (etc) input into a vector for determining what velocities to apply to the ship vectors.
        /// </summary>
        /// <param name="pitch">Nose up/down: -1.0 .. 1.0</param>
        /// <param name="roll">Roll: -1.0 .. 1.0</param>
        /// <param name="yaw">Nose left/right: -1.0 .. 1.0</param>
        public void SetPlayerInputs(float throttle, float roll, float yaw, float pitch, bool boost)
        {
            // Throttle input only counts when it changes, so holding a key sets throttleChange
            // once and it stays until ProcessThrottle clamps it to zero at the stop point.
            if (throttleInputLastFrame != throttle)
            {
                throttleChange = throttle;
                throttleInputLastFrame = throttle;
            }

            roll1D = roll;
            yaw1D = yaw;
            pitch1D = pitch;

            // After boost runs dry, cancelBoost blocks re-boosting until the boost button is
            // released, so holding it does not flicker back into boost.
            if (cancelBoost && boost == false)
            {
                cancelBoost = false;
            }

            if (boost && !cancelBoost)
            {
                EngineMode = EngineMode.Boost;
            }
            else if (EngineMode == EngineMode.Boost && boost == false)
            {
                // Leaving boost forces throttleChange to 1 so ProcessThrottle runs on the next
                // movement step and recalculates target speed from the forward throttle.
                EngineMode = EngineMode.Forward;
                throttleChange = 1;
            }
        }

        /// <summary>
        /// Called by the engine for each frame. The Time.deltaTime is multiplied in during each movement to accomidate variable frame speend (hardware).
        /// </summary>
        private void Move()
        {
            SetSpeed();

            if (forwardSpeed != 0f)
            {
                transform.position += (forwardSpeed * Time.deltaTime * transform.forward);
            }
        }

        /// <summary>
        /// Applies the pitch, roll and yaw inputs to the ship's rotation.  The Time.deltaTime is multiplied in for smooth playback while
        /// accomodating variable frame rates based on platform hardware the game is running on.
        /// </summary>
        private void Turn()
        {
            var pitch = pitch1D * pitchTorque * Time.deltaTime;
            var roll = roll1D * rollTorque * Time.deltaTime;
            var yaw = yaw1D * yawTorque * Time.deltaTime;

            transform.Rotate(pitch, yaw, -roll, Space.Self);
        }

        protected override void HandleMovement()
        {
            // Throttle is processed only while a change is pending; otherwise target speed stays
            // as last calculated.
            if (throttleChange != 0)
            {
                ProcessThrottle();
            }

            Move();

            Turn();
        }

        protected void ProcessThrottle()
        {
            // In boost the throttle is pinned to full and target speed is the max forward speed
            // times the boost multiplier.
            if (EngineMode == EngineMode.Boost)
            {
                throttlePosition = 1;
                targetSpeed = maxForwardSpeed * boostMultiplyer;

                EngineMode = EngineMode.Boost;
            }
            else
            {
                // Throttle moves by change * sensitivity per second, e.g. change 1 at sensitivity
                // 0.5 goes from 0 to full in about 2 seconds.
                var throttle = throttlePosition + (throttleChange * throttleSensitivity * Time.deltaTime);

                // Throttle stops at zero rather than crossing into the opposite direction for the
                // current engine mode, and the pending change is dropped.
                if ((EngineMode == EngineMode.Forward || EngineMode == EngineMode.Boost) && throttle <= 0)
                {
                    throttle = 0;
                    throttleChange = 0;
                }
                else if (EngineMode == EngineMode.Reverse && throttle >= 0)
                {
                    throttle = 0;
                    throttleChange = 0;
                }              

                // Throttle position always stays within -1 .. 1.
                throttlePosition = Mathf.Clamp(throttle, -1, 1);

                CalculateTargetSpeed();
            }
        }

        protected override void HandleBoosting()
        {
            if (EngineMode == EngineMode.Boost &&
                currentBoost > 0f)
            {
                // The boost drains by a fixed amount per call, not scaled by Time.deltaTime, so
                // the drain and recharge rates depend on how often this is called.
                currentBoost -= boostDeprecationRate;

                if (currentBoost <= 0f)
                {
                    // When the boost is empty it drops to forward and cancelBoost is set, so
                    // SetPlayerInputs needs the boost button released before boosting again.
                    EngineMode = EngineMode.Forward;
                    cancelBoost = true;
                }

                // Runs every boosting step so target speed is recalculated, including right after
                // boost drops to forward.
                ProcessThrottle();
            }
            else if (currentBoost < maxBoostAmount)
            {
                // Recharge can overshoot maxBoostAmount by up to one boostRecharge step, since the
                // value is not clamped.
                currentBoost += boostRecharge;
            }
        }
    }
}
