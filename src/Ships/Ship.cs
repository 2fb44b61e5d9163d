/*
 * Abstract base for ship movement. Each frame Update runs the subclass's HandleBoosting and then
 * HandleMovement. The protected helpers turn throttlePosition into a targetSpeed and EngineMode,
 * then step forwardSpeed toward that target. Speed, acceleration, deceleration and boost come from
 * serialized settings, scaled by multipliers read once from BaseStat in Start. Health, the weapon
 * controller and stats are taken from the same GameObject in Awake.
 */
using StellarRaider.Ships.Stats;
using StellarRaider.Weapons;
using UnityEngine;

namespace StellarRaider.Ships

{
    public abstract class Ship : MonoBehaviour
    {
        [Header("=== Ship Thrust Settings ===")]
        [SerializeField] protected float accelleration = 10f;
        [SerializeField] protected float deccelleration = 7f;
        [SerializeField] protected float maxForwardSpeed = 50f;
        [SerializeField] protected float maxReverseSpeed = 30f;

        [SerializeField][Tooltip("Up / Down / Left / Right thruster")] protected float manuveringThrust = 10f;

        
        #region ShipThrust Values

        private float maxSpeedMultiplyer = 1f;
        private float maxAccelerationMultiplyer = 1f;
        private float maxDecelerationMultiplyer = 1f;

        #endregion

        [Header("=== Boost Settings ===")]
        [SerializeField] protected float maxBoostAmount = 20f;
        [SerializeField] protected float boostDeprecationRate = 0.25f;
        [SerializeField] protected float boostRecharge = 0.5f;
        [SerializeField][Tooltip("Multiplies both accelleration and max speed")] protected float boostMultiplyer = 1.5f;

        protected float throttlePosition;
        protected float targetSpeed;

        protected float forwardSpeed;

        protected float currentBoost;

        protected ShipWeaponController weaponController;

        [SerializeField] private string shipName;
        [SerializeField] private int team;

        public virtual string ShipName
        {
            get
            {
                return shipName;
            }
        }

        public bool CanSelect { get; protected set; } = true;


        public BaseStat Stat { get; protected set; }

        public ShipHealth Health { get; protected set; }

        public bool IsAlive()
        {
            // Without a ShipHealth the ship counts as alive.
            if (!Health)
            {
                return true;
            }

            return !Health.IsDead();
        }
        public int Team => team;

        public float ForwardSpeed => forwardSpeed;

        public float ThrottlePosition => throttlePosition;

        public float GetNormalizedForwardSpeed()
        {
            float normalizedForwardSpeed = 0;

            
            // Divides by the unscaled maxima, so with maxSpeedMultiplyer 1.5 a ship at 75 of max
            // 50 returns 1.5. Reverse speeds give negative values, so -15 of max 30 gives -0.5.
            if (forwardSpeed < 0)
            {
                normalizedForwardSpeed = forwardSpeed / maxReverseSpeed;
            }
            else if (forwardSpeed > 0)
            {
                normalizedForwardSpeed = forwardSpeed / maxForwardSpeed;
            }

            return normalizedForwardSpeed;
        }

        public EngineMode EngineMode { get; protected set; }

        public float GetNormalizedBoost()
        {
            // A zero max boost returns 0 instead of dividing by zero.
            if (maxBoostAmount == 0f)
            {
                return 0f;
            }

            return currentBoost / maxBoostAmount;
        }

        protected virtual void Awake()
        {
            Health = GetComponent<ShipHealth>();
            weaponController = GetComponent<ShipWeaponController>();
            Stat = GetComponent<BaseStat>();
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        private void Start() 
        {
            // Start is private, so every subclass keeps this. Without a BaseStat all multipliers
            // stay 1 and the serialized boost values stand.
            if(Stat != null)
            {
                UpdateStats();
            }
        }

        /// <summary>
        /// Acceleration and deceleration default to the speed multiplier, and boost values default
        /// to their serialized ones. BaseStat.TryGetStatFor also returns these fallbacks while its
        /// level is below 1.
        /// </summary>
        protected void UpdateStats()
        {
            maxSpeedMultiplyer = Stat.TryGetStatFor(Stats.Stats.MaxSpeedMultiplyer, 1f);
            maxAccelerationMultiplyer = Stat.TryGetStatFor(Stats.Stats.MaxAccelerationMultiplyer, maxSpeedMultiplyer);
            maxDecelerationMultiplyer = Stat.TryGetStatFor(Stats.Stats.MaxDecelerationMultiplyer, maxSpeedMultiplyer);
            maxBoostAmount = Stat.TryGetStatFor(Stats.Stats.BoostAmmount, maxBoostAmount);
            boostMultiplyer = Stat.TryGetStatFor(Stats.Stats.BoostMultiplyer, boostMultiplyer);
        }

        protected virtual void Update()
        {
            HandleBoosting();
            HandleMovement();
        }

        protected abstract void HandleMovement();

        protected abstract void HandleBoosting();
    
        protected virtual void SetSpeed()
        {
            // Moves forwardSpeed toward targetSpeed without overshooting. Example: accelleration
            // 10, multiplier 1 and a 0.02 s frame add 0.2, or 0.3 with boostMultiplyer 1.5. Boost
            // does not change deceleration.
            if (targetSpeed > forwardSpeed)
            {
                if (this.EngineMode == EngineMode.Boost)
                {
                    forwardSpeed += accelleration * maxAccelerationMultiplyer * boostMultiplyer * Time.deltaTime; 
                }
                else
                {
                    forwardSpeed += accelleration * maxAccelerationMultiplyer * Time.deltaTime;
                }
                forwardSpeed = Mathf.Min(forwardSpeed, targetSpeed);
            }
            else if(targetSpeed < forwardSpeed)
            {
                forwardSpeed -= deccelleration * maxDecelerationMultiplyer * Time.deltaTime;
                forwardSpeed = Mathf.Max(forwardSpeed, targetSpeed);
            }
        }

        /// <summary>
        /// Each branch overwrites EngineMode, so Boost must be set after this call and before
        /// SetSpeed to get the boosted rate. Example: throttle 0.5 targets 25 with maxForwardSpeed
        /// 50, and throttle -0.5 targets -15 with maxReverseSpeed 30.
        /// </summary>
        protected void CalculateTargetSpeed()
        {
            if (throttlePosition > 0)
            {
                this.EngineMode = EngineMode.Forward;
                targetSpeed = maxForwardSpeed * maxSpeedMultiplyer * throttlePosition;
            }
            else if (throttlePosition < 0)
            {
                this.EngineMode = EngineMode.Reverse;
                targetSpeed = -(maxReverseSpeed * maxSpeedMultiplyer * Mathf.Abs(throttlePosition));
            }
            else
            {
                targetSpeed = 0;
                this.EngineMode = EngineMode.Neutral;
            }
        }




    }
}
