/*
 * Keeps up to maxWaves convoy waves alive in the scene. Each wave is a new GameObject carrying a
 * Wave, given one weighted-random cargo ship and a random escort of fighters. Start fills every
 * slot at once. After that, Update notices a free slot, waits a random delay between minSpawnDelay
 * and maxSpawnDelay, calls InstantiateWave, and prunes waves that are destroyed or report
 * IsComplete. Fighter names and cargo ship details come from shuffled stacks that are rebuilt only
 * when emptied, so each entry is drawn once before any repeat. WaveSpawned is raised after each
 * wave is set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StellarRaider.ScriptableObjects;
using UnityEngine;

namespace StellarRaider.AI.Spawner
{
    public class SpawnManager : MonoBehaviour
    {
        [Header("=== Wave Length ===")]
        [SerializeField]
        [Tooltip("The maximum number of waves that can be spawned at any one momment")]
        private int maxWaves = 4;
        [SerializeField]
        [Tooltip("Measured in seconds.")]
        private float minWaveLength = 5 * 60f, maxWaveLength = 10 * 60f;
        [Header("=== Wave Spawn Delay ===")]
        [SerializeField]
        [Tooltip("Measured in seconds.")]
        private float minSpawnDelay = 5f;
        [SerializeField]
        [Tooltip("Measured in seconds.")]
        private float maxSpawnDelay = 25f;

        [Header("=== Spawn Location ===")]
        [SerializeField]
        [Tooltip("")]
        private Vector3 spawnPointOffset = Vector3.zero;
        [SerializeField]
        [Tooltip("")]
        private float minRandomRadious = 200f, maxRandomRadious = 2000f;

        [SerializeField]
        private FighterShipTypeWeightings[] fighterPrefabs = new FighterShipTypeWeightings[0];
        [SerializeField]
        private RandomStrings warshipNames, fighterNames;

        /// <summary>
        /// Shuffled deck of fighter names, popped once per fighter and rebuilt by
        /// randomiseFighterNameList when it runs empty.
        /// </summary>
        private Stack<string> randomizedFighterNames = new Stack<string>();

        [Header("=== Cargo Ship Settings ===")]
        [SerializeField]
        private CargoShipTypeWeightings[] spawnableCargoShipTypes = new CargoShipTypeWeightings[0];
        /// <summary>
        /// One shuffled deck per cargo ship type. Awake creates an empty stack for each type in
        /// spawnableCargoShipTypes, and randomiseCargoList fills it on first use.
        /// </summary>
        private Dictionary<CargoShipType, Stack<CargoShipDetails>> cargoShipDetails = new Dictionary<CargoShipType, Stack<CargoShipDetails>>();

        /// <summary>
        /// Static, so the count is shared by every SpawnManager. Start resets it, and it is used
        /// only to name wave objects and log lines.
        /// </summary>
        private static int waveCounter;

        private bool waitForRandomDelay;
        /// <summary>
        /// Seconds left before the pending wave spawns; it only means something while
        /// waitForRandomDelay is true.
        /// </summary>
        private float waveInitaliserDelay = float.PositiveInfinity;

        private List<Wave> waves = new List<Wave>();

        /// <summary>
        /// Invoked when a wave has been spawned.
        /// </summary>
        public event Action WaveSpawned; 

        [Serializable]
        private class CargoShipTypeWeightings : IWeightedElement<CargoShipTypeWeightings>
        {
            public CargoShipType type;
            public float weighting;
            public int maxFighterEscortCount;

            float IWeightedElement<CargoShipTypeWeightings>.Weight => weighting;

            CargoShipTypeWeightings IWeightedElement<CargoShipTypeWeightings>.Value => this;
        }

        [Serializable]
        private class FighterShipTypeWeightings : IWeightedElement<GameObject>
        {
            public GameObject fighterPrefab;
            public float weighting;

            float IWeightedElement<GameObject>.Weight => weighting;

            GameObject IWeightedElement<GameObject>.Value => fighterPrefab;
        }

        private Tuple<string, GameObject, int> getNextFighter()
        {
            string name = getNextFighterName();
            GameObject fighterPrefab = WeightedRandom.GetRandomItem(fighterPrefabs);
            // Every fighter gets behavior 1, which Wave passes as the third argument to
            // AIFighterController.Setup.
            int behavior = 1;

            return Tuple.Create(name, fighterPrefab, behavior);
        }

        private string getNextFighterName()
        {
            // Pops the next shuffled name. When the deck is empty it is reshuffled from
            // fighterNames and the call retries.
            if (randomizedFighterNames.TryPop(out string name)) return name;

            randomiseFighterNameList();

            return getNextFighterName();
        }

        private void randomiseFighterNameList()
        {
            int length = fighterNames.strings.Length;
            List<string> shuffledDeck = fighterNames.strings.ToList();

            // Picks a random remaining entry, pushes it and removes it from the working list. The
            // stack ends up holding every name once, in random order.
            for (int i = 0; i < length; i++)
            {
                int index = UnityEngine.Random.Range(0, shuffledDeck.Count);
                randomizedFighterNames.Push(shuffledDeck[index]);
                shuffledDeck.Remove(shuffledDeck[index]);
            }
        }

        private CargoShipDetails getNextCargoShip(CargoShipType shipType)
        {
            // Same deck pattern as the names: pop, or reshuffle this type's stack and retry. The
            // dictionary lookup relies on the key Awake added; InstantiateWave takes shipType from
            // spawnableCargoShipTypes.
            if (cargoShipDetails[shipType].TryPop(out CargoShipDetails details)) return details;

            randomiseCargoList(shipType);

            return getNextCargoShip(shipType);
        }

        private void randomiseCargoList(CargoShipType shipType)
        {
            Stack<CargoShipDetails> shipDetails = cargoShipDetails[shipType];

            // Loads every CargoShipDetails asset under Resources and keeps only those of the
            // requested type. The exception below ends the retry loop in getNextCargoShip when
            // none match.
            List<CargoShipDetails> loadedDetails = Resources.LoadAll<CargoShipDetails>("").ToList();
            List<CargoShipDetails> shuffledDeck = new List<CargoShipDetails>();

            foreach (CargoShipDetails item in loadedDetails)
            {
                if (item.type == shipType) shuffledDeck.Add(item);
            }

            int length = shuffledDeck.Count;

            if (length == 0) throw new Exception($"Could not find and predefined ships of type {shipType}.");

            for (int i = 0; i < length; i++)
            {
                int index = UnityEngine.Random.Range(0, shuffledDeck.Count);
                shipDetails.Push(shuffledDeck[index]);
                shuffledDeck.Remove(shuffledDeck[index]);
            }
        }

        private void Awake()
        {
            // Each type may appear only once in spawnableCargoShipTypes, because Dictionary.Add
            // throws on a duplicate key.
            foreach (CargoShipTypeWeightings type in spawnableCargoShipTypes)
            {
                cargoShipDetails.Add(type.type, new Stack<CargoShipDetails>());
            }
        }

        public void InstantiateWave()
        {
            // Keeps the list at most maxWaves long; at the limit it logs an error and spawns
            // nothing.
            if (waves.Count >= maxWaves)
            {
                Debug.LogError("Can not instantiate a new wave as there is already the maximum number allowed");
                return;
            }

            waveCounter++;
            GameObject waveRoot = new GameObject($"Wave {waveCounter}");
            Wave wave = waveRoot.AddComponent<Wave>();

            CargoShipTypeWeightings shipType = WeightedRandom.GetRandomItem(spawnableCargoShipTypes);
            CargoShipDetails shipDetails = getNextCargoShip(shipType.type);

            // Unity's integer Random.Range excludes the upper bound, so with maxFighterEscortCount
            // 4 the escort has 0 to 3 fighters.
            int fighterCount = UnityEngine.Random.Range(0, shipType.maxFighterEscortCount);

            Tuple<string, GameObject, int>[] fighters = new Tuple<string, GameObject, int>[fighterCount];

            for (int i = 0; i < fighterCount; i++)
            {
                fighters[i] = getNextFighter();
            }

            // Random point on a spherical shell around spawnPointOffset: a unit direction times a
            // length between minRandomRadious and maxRandomRadious. For example, direction (0,1,0)
            // with length 500 and a zero offset gives (0,500,0).
            Vector3 spawnPoint = spawnPointOffset + (UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(minRandomRadious, maxRandomRadious));

            wave.SetupWave(spawnPoint, shipDetails, fighters, UnityEngine.Random.Range(minWaveLength, maxWaveLength));

            // Only waves in this list count toward maxWaves and can be returned by GetWave.
            waves.Add(wave);

            Debug.Log($"Wave {waveCounter} spawned. Cargo ship {shipDetails.shipName} with {fighterCount} escort fighters.");

            WaveSpawned?.Invoke();
        }

        private void Start()
        {
            // Reset before the loop so this scene's first waves are numbered from 1.
            waveCounter = 0;

            for (int i = 0; i < maxWaves; i++)
            {
                InstantiateWave();
            }
        }

        private void Update()
        {
            // Starts one countdown when a slot is free; the flag stops a new delay being drawn
            // every frame while waiting. With 3 of 4 waves alive and a drawn delay of 12, the next
            // wave spawns about 12 seconds later.
            if (!waitForRandomDelay && waves.Count < maxWaves)
            {
                waitForRandomDelay = true;
                waveInitaliserDelay = UnityEngine.Random.Range(minSpawnDelay, maxSpawnDelay);
                Debug.Log($"A new wave will be instantiated in {waveInitaliserDelay} seconds");
            }

            if (waitForRandomDelay)
            {
                waveInitaliserDelay -= Time.deltaTime;

                if (waveInitaliserDelay < 0)
                {
                    waitForRandomDelay = false;

                    InstantiateWave();
                }
            }

            // Pruning runs after the spawn check, so a slot freed this frame starts its countdown
            // on the next frame. The null test catches Waves that Unity has already destroyed.
            waves.RemoveAll(wave => wave == null || wave.IsComplete);
        }

        public Wave GetWave(int waveIndex)
        {
            // Indexes follow the order of waves, which shifts as finished waves are pruned. An
            // index at or past the end returns null, which PlayerController uses to wrap its wave
            // cycling.
            if (waveIndex >= waves.Count) return null;

            return waves[waveIndex];
        }
    }
}
