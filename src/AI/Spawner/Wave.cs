/*
 * Owns one spawned convoy. SetupWave instantiates the cargo ship and its escort fighters as
 * children, fills the cargo hold and fixes the time the wave must leave. Update makes the ships
 * jump away once that time passes. It ends the wave, destroying it, when the cargo ship and all
 * escorts are dead or gone. waveState tracks how the convoy treats the player and is changed by
 * the player-interaction methods.
 */
using System;
using StellarRaider.Dialogue;
using StellarRaider.ScriptableObjects;
using StellarRaider.Ships;
using UnityEngine;

namespace StellarRaider.AI.Spawner
{
    public class Wave : MonoBehaviour
    {
        public WaveState waveState { get; private set; }

        private GameObject cargoShipRoot;
        private AICargoController cargoController;
        private AIFighterController[] fighterEscorts;

        private float instantiateTime;
        private float leaveTime;
        private float waveStateLastChangeTime;
        /// <summary>
        /// Seconds after a surrender during which ReportBeingAttacked ignores hits.
        /// </summary>
        private float waveStateLastChangeAllowence = 10f;

        /// <summary>
        /// Time left until leaveTime, shown as minutes and seconds. TimeSpan.Minutes is only the
        /// minute component, so 125 seconds reads 02:05 and any whole hours are dropped.
        /// </summary>
        public string ReminaingTime
        {
            get
            {
                TimeSpan time = TimeSpan.FromSeconds(leaveTime - Time.time);
                return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
            }
        }

        public bool IsComplete { get; private set; }

        public void SetupWave(Vector3 spawnPoint, CargoShipDetails cargoShipDetails, Tuple<string, GameObject, int>[] fighters, float waveLength)
        {
            instantiateTime = Time.time;
            // Update compares Time.time with leaveTime, so SetupWave has to run before the wave's
            // first frame; SpawnManager calls it right after AddComponent.
            leaveTime = instantiateTime + waveLength;

            cargoShipRoot = Instantiate(cargoShipDetails.type.ShipPrefab, transform);
            cargoController = cargoShipRoot.GetComponent<AICargoController>();
            cargoController.Setup(cargoShipDetails, spawnPoint);

            CargoInventory inventory = cargoShipRoot.GetComponent<CargoInventory>();
            populateCargo(inventory, cargoShipDetails.type.MaxCargoCapacity);

            fighterEscorts = new AIFighterController[fighters.Length];

            for (int i = 0; i < fighters.Length; i++)
            {
                Tuple<string, GameObject, int> details = fighters[i];

                AIFighterController fighterRoot = Instantiate(details.Item2, transform).GetComponent<AIFighterController>();

                // Each fighter starts 100 to 199 units (integer Range) from the cargo ship's spawn
                // point, in a random direction.
                Vector3 position = UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(100, 200);
                position += spawnPoint;

                fighterRoot.Setup(details.Item1, details.Item3, cargoController, position);

                fighterEscorts[i] = fighterRoot;
            }
        }

        private void populateCargo(CargoInventory inventory, int maxCargo)
        {
            if(inventory == null || maxCargo < 0) return;
            
            // The total units loaded run from 10% of capacity rounded up to capacity minus one.
            // Capacity 20 gives 2 to 19; capacity 0 gives 0, so nothing is added.
            int result = UnityEngine.Random.Range(Mathf.CeilToInt(maxCargo * 0.1f), maxCargo);

            while (result > 0)
            {
                CargoType cargoType = CargoInventory.GetRandomCargoType();

                // Splits the total into batches of random cargo types, each batch 1 up to result -
                // 1 units. From 5, one possible split is 3, then 1, then 1.
                int count = UnityEngine.Random.Range(1, result);
                inventory.AddCargo(cargoType, count);
                result -= count;
            }
        }

        private void Update()
        {
            // Once time is up, each ship is told to jump away and SpawnManager sees the wave as
            // complete. This repeats every frame after leaveTime.
            if (Time.time > leaveTime)
            {
                if (cargoController != null) cargoController.JumpAway(0f);

                foreach (AIFighterController fighter in fighterEscorts)
                {
                    fighter.JumpAway(0f);
                }

                IsComplete = true;
            }

            bool allEscortsDead = true;

            // The wave ends only once the cargo ship is missing, dead or jumped away and every
            // escort is dead or jumped away. Escorts are not checked while the cargo ship is still
            // present, and with no escorts the cargo ship alone decides.
            if (cargoController == null || cargoController.Ship.IsAlive() == false || cargoController.HaveJumpedAway)
            {
                foreach (AIFighterController fighter in fighterEscorts)
                {
                    if (fighter.Ship.IsAlive() && !fighter.HaveJumpedAway)
                    {
                        allEscortsDead = false;
                        break;
                    }
                }
            }

            else
            {
                allEscortsDead = false;
            }

            if (allEscortsDead)
            {
                IsComplete = true;
                Debug.Log("Wave is complete and all ships in it have been destroyed");
                // Destroy is delayed by one second and the component is disabled, so this block
                // runs once.
                Destroy(gameObject, 1);
                enabled = false;
            }
        }

        #region States Information
        public bool IsAggressiveToPlayer => waveState == WaveState.Aggressive || waveState == WaveState.SurrenderedNowAggressive;

        #endregion

        #region Player Interperations
        /// <summary>
        /// Sets Aggressive from any state, with no dialogue and no timestamp.
        /// </summary>
        public void AttackPlayer()
        {
            waveState = WaveState.Aggressive;
        }
        public void Surrender()
        {
            waveState = WaveState.Surrendered;
            waveStateLastChangeTime = Time.time;
        }

        public void ReportBeingAttacked()
        {
            if (waveState == WaveState.Passive)
            {
                waveState = WaveState.Aggressive;
                DialogueManager.Instance.QueueCaptainDialogue(cargoController.CaptainActor, cargoController.CaptainName, DialogueMoment.Captain_Unprovoked_Attacked);
                return;
            }

            // A surrendered convoy turns hostile only when hit more than
            // waveStateLastChangeAllowence seconds after surrendering. After a surrender at 30 s,
            // a hit at 35 s is ignored and a hit at 41 s queues the dialogue and sets
            // SurrenderedNowAggressive.
            if (waveState == WaveState.Surrendered && Time.time > waveStateLastChangeTime + waveStateLastChangeAllowence)
            {
                DialogueManager.Instance.QueueCaptainDialogue(cargoController.CaptainActor, cargoController.CaptainName, DialogueMoment.Captain_Attack_After_Robbery);

                waveState = WaveState.SurrenderedNowAggressive;
                return;
            }
        }
        #endregion
    }
}
