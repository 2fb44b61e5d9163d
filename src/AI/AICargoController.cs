/*
 * Drives one cargo ship in an enemy wave. Each frame it tracks whether the live player ship is
 * within chase range of it. It answers hails with a random accept or refuse, and it may surrender
 * on its own once heavily damaged. Each outcome queues a captain line with the dialogue manager,
 * may award player XP, may drop part or all of the cargo from a CargoInventory, and moves the
 * shared wave into attack or surrender. Setup must run before the captain and material properties
 * hold values; until then they return null.
 */
using StellarRaider.AI;
using StellarRaider.AI.SteeringSystem;
using StellarRaider.AI.Spawner;
using UnityEngine;
using StellarRaider.ScriptableObjects;

namespace StellarRaider.AI
{
    public class AICargoController : AIControllerBase
    {
        /// <summary>
        /// Compared inclusively against the distance to the player every frame; escort fighters
        /// read the result through IsPlayerInGuardRange.
        /// </summary>
        [SerializeField]
        [Tooltip("If the player is further away than this then the fighter escort won't chase it.")]
        private float maxAttackChaseRange = 600f;

        /// <summary>
        /// Set by Setup; supplies the captain's name, voice actor and greeting, the ship name and
        /// the ship material.
        /// </summary>
        [SerializeField]
        private CargoShipDetails cargoShipDetails;
        public string CaptainName => cargoShipDetails == null ? null : cargoShipDetails.captainName;
        public string CaptainGreetingLine => cargoShipDetails == null ? null : cargoShipDetails.GreetingSubtitleLine;
        public Dialogue.Actor CaptainActor => cargoShipDetails == null ? null : cargoShipDetails.Actor;
        public Material ShipMaterial => cargoShipDetails == null ? null : cargoShipDetails.material;
        public string ShipName => cargoShipDetails.shipName;

        /// <summary>
        /// The handler is attached only while enabled, and OnDisable removes the same handler, so
        /// damage only counts while this controller is active.
        /// </summary>
        private void OnEnable()
        {
            Ship.GetComponent<Ships.ShipHealth>().HealthChanged += HealthChanged;
        }

        private void OnDisable()
        {
            Ship.GetComponent<Ships.ShipHealth>().HealthChanged -= HealthChanged;
        }

        /// <summary>
        /// Runs on every health change. A change that leaves the ship at full health is ignored,
        /// and any other change reports an attack to the wave. Each change that leaves health below
        /// 40 % of max while the wave has not surrendered gets a fresh 10 % surrender roll. For
        /// example, 30 of 100 points gives 0.3 and passes the health test, so every further hit
        /// gets another roll.
        /// </summary>
        private void HealthChanged(float healthPoints, float maxHeatlh)
        {
            if (healthPoints == maxHeatlh) return;

            Wave.ReportBeingAttacked();

            if (Wave.waveState != Spawner.WaveState.Surrendered 
                && Wave.waveState != Spawner.WaveState.SurrenderedNowAggressive
                && healthPoints / maxHeatlh < 0.4f 
                && ReadyToSurrender())
            {
                Dialogue.DialogueManager.Instance.QueueCaptainDialogue(CaptainActor, CaptainName, Dialogue.DialogueMoment.Captain_Surrender_Cargo_After_Attack);
                Management.GameManager.GivePlayerXP(40f);
                DropCargo(true);
                Wave.Surrender();
            }
        }

        public float MaxEscortAttackChaseRange => maxAttackChaseRange;

        /// <summary>
        /// The details are stored first, so they are already set when OnJumpIn fires. The ship is
        /// placed before the event and is then turned by a random yaw about its own position, which
        /// changes only its heading.
        /// </summary>
        public void Setup(CargoShipDetails cargoShipDetails, Vector3 spawnPoint)
        {
            this.cargoShipDetails = cargoShipDetails;

            Ship.transform.position = spawnPoint;
            OnJumpIn?.Invoke();
            Ship.transform.RotateAround(Ship.transform.position, Vector3.up, Random.Range(0f, 360f));
        }

        public bool IsPlayerInGuardRange { get; private set; }

        private void Update()
        {
            CheckIsPlayerInGuardRange();
        }

        /// <summary>
        /// With no player ship, or a dead one, the player always counts as out of range.
        /// </summary>
        private void CheckIsPlayerInGuardRange()
        {
           var playerShip = Management.GameManager.GetPlayerShip();

            if(playerShip == null || !playerShip.IsAlive())
            {
                IsPlayerInGuardRange = false;
                return;
            }

            if (Vector3.Distance(Ship.transform.position, playerShip.transform.position) <= MaxEscortAttackChaseRange)
            {
                IsPlayerInGuardRange = true;
            }
            else
            {
                IsPlayerInGuardRange = false;
            }
        }

        /// <summary>
        /// Refused 40 % of the time, on a roll above 0.6, and a refusal sends the whole wave to
        /// attack. Acceptance gives 10 XP, drops a third of the cargo and surrenders the wave.
        /// </summary>
        internal void Hail_DemandOneThird()
        {
            var rejectOffer = RejectDemandDecision(false);

            if(rejectOffer)
            {
                Dialogue.DialogueManager.Instance.QueueCaptainDialogue(CaptainActor, CaptainName, Dialogue.DialogueMoment.Captain_Attack);
                Wave.AttackPlayer();
            }
            else
            {
                Dialogue.DialogueManager.Instance.QueueCaptainDialogue(CaptainActor, CaptainName, Dialogue.DialogueMoment.Captain_Surrender_One_Third_Cargo);
                Management.GameManager.GivePlayerXP(10f);
                DropCargo(false);
                Wave.Surrender();
            }

            
        }

        /// <summary>
        /// Refused 60 % of the time, on a roll above 0.4, so demanding everything is riskier.
        /// Acceptance gives 30 XP, surrenders the wave and drops all cargo.
        /// </summary>
        internal void Hail_DemandAll()
        {
            var rejectOffer = RejectDemandDecision(true);

            if (rejectOffer)
            {
                Dialogue.DialogueManager.Instance.QueueCaptainDialogue(CaptainActor, CaptainName, Dialogue.DialogueMoment.Captain_Attack);
                Wave.AttackPlayer();
            }
            else
            {
                Dialogue.DialogueManager.Instance.QueueCaptainDialogue(CaptainActor, CaptainName, Dialogue.DialogueMoment.Captain_Surrender_All_Cargo);
                Management.GameManager.GivePlayerXP(30f);
                Wave.Surrender();
                DropCargo(true);
            }

        }

        /// <summary>
        /// Returns true to refuse. The threshold is the chance to accept: 0.4 when all cargo is
        /// demanded and 0.6 for a third.
        /// </summary>
        private bool RejectDemandDecision(bool all)
        {
            var odds = all ? 0.4f : 0.6f;
            return Random.value > odds;
        }

        /// <summary>
        /// True about 10 % of the time, when the roll exceeds 0.9.
        /// </summary>
        private bool ReadyToSurrender()
        {
            var odds = 0.9;
            return Random.value > odds;
        }

        /// <summary>
        /// Looks for the inventory on this controller's own GameObject, and nothing drops without
        /// one. The fraction passed is 1 for everything and one third otherwise.
        /// </summary>
        private void DropCargo(bool all)
        {
            var inventory = GetComponent<Ships.CargoInventory>();

            if (inventory == null)
            {
                return;
            }

            if(all)
            {
                inventory.DropCargo(1f);
                return;
            }

            inventory.DropCargo(1f / 3f);
        }

        /// <summary>
        /// Hails are accepted only while the wave is passive; in any other wave state the ship
        /// cannot be hailed.
        /// </summary>
        public bool CanBeHailed => Wave.waveState == WaveState.Passive;
    }
}
