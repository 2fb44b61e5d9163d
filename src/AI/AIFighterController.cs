/*
 * Runs an escort fighter as a three-state machine evaluated every frame. It stays in Flock until
 * Setup assigns a cargo ship, then uses Guard while following that ship. It switches to Attack
 * while the wave is hostile, the player is alive and the cargo ship reports the player in its
 * guard range. A change of state takes effect on the next frame, so the frame that switches issues
 * no new steering. Damage that leaves the fighter below full health is reported to the shared
 * wave.
 */
using StellarRaider.AI.SteeringSystem;
using UnityEngine;

namespace StellarRaider.AI
{
    public class AIFighterController : AIControllerBase
    {
        private AICargoController assignedCargoController;
        private Player.PlayerShip playerShip;
        private FighterState state;
        private Ships.AI.AIFighterShip fighterShip;
        public string ShipName { get; private set; }
        private SteeringGroupHelper steeringHelper;
        private Player.AIWeaponController weaponController;

        /// <summary>
        /// Caches the ship, weapon and steering components once; the player ship is also looked up
        /// only here.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            fighterShip = Ship as Ships.AI.AIFighterShip;
            weaponController = GetComponentInChildren<Player.AIWeaponController>();
            steeringHelper = GetComponentInChildren<SteeringGroupHelper>();
            playerShip = Management.GameManager.GetPlayerShip();
        }

        private enum FighterState
        {
            Flock,
            Guard,
            Attack
        }

        private void OnEnable()
        {
            Ship.GetComponent<Ships.ShipHealth>().HealthChanged += HealthChanged;
        }

        private void OnDisable()
        {
            Ship.GetComponent<Ships.ShipHealth>().HealthChanged -= HealthChanged;
        }

        private void HealthChanged(float healthPoints, float maxHeatlh)
        {
            if (healthPoints == maxHeatlh) return;

            Wave.ReportBeingAttacked();
        }

        private void Update()
        {
            // state starts at Flock, the enum's default, and nothing in Update leaves Flock; only
            // Setup moves the fighter to Guard.
            switch (state)
            {
                case FighterState.Flock:
                    steeringHelper.SetToFlock();
                    break;
                case FighterState.Guard:

                    // A dead fighter goes back to Flock and this frame ends here.
                    if (fighterShip == null || !fighterShip.IsAlive())
                    {
                        state = FighterState.Flock;
                        break;
                    }

                    if (Wave.IsAggressiveToPlayer && playerShip.IsAlive() && assignedCargoController.IsPlayerInGuardRange)
                    {
                        state = FighterState.Attack;
                    }
                    else
                    {
                        // In Guard the fighter steers toward its assigned cargo ship every frame.
                        steeringHelper.Chase.SetTarget(assignedCargoController.Ship.transform);
                        steeringHelper.SetToTarget();
                    }
                    break;
                case FighterState.Attack:
                    // If any one condition fails, the fighter drops back to Guard rather than
                    // Flock, so it returns to its cargo ship.
                    if (!Wave.IsAggressiveToPlayer || !playerShip.IsAlive() || !assignedCargoController.IsPlayerInGuardRange)
                    {
                        state = FighterState.Guard;
                    }
                    else
                    {
                        // In Attack, both steering and the weapon are aimed at the player.
                        steeringHelper.Chase.SetTarget(playerShip.transform);
                        weaponController.SetTarget(playerShip);
                        steeringHelper.SetToTarget();
                    }
                    break;
                default:
                    state = FighterState.Flock;
                    break;
            }
        }

        /// <summary>
        /// Must run before the fighter's first Guard update, because Guard reads
        /// assignedCargoController. Position and level are set before OnJumpIn fires.
        /// </summary>
        public void Setup(string shipName, int experienceLevel, AICargoController assignedCargoShip, Vector3 spawnPoint)
        {
            Ship.transform.position = spawnPoint;
            ShipName = shipName;
            fighterShip.Stat.SetLevel(experienceLevel);
            assignedCargoController = assignedCargoShip;
            state = FighterState.Guard;
            OnJumpIn?.Invoke();
        }
    }
}
