using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StellarRaider.Ships.Stats
{
    [CreateAssetMenu(fileName = "Progression", menuName = "Stats/Make new Progression", order = 0)]
    public class Progression : ScriptableObject
    {
        [Serializable]
        class ProgressionCharactorInformation
        {
            [SerializeField]
            public ShipClass characterClass = ShipClass.Error;
            [SerializeField]
            public ProgressionStatistics[] stats = new ProgressionStatistics[0];

            public ShipClass CharacterClass => characterClass;
            public ProgressionStatistics[] Statistics => stats;
        }

        [Serializable]
        struct ProgressionStatistics
        {
            [SerializeField]
            public Stats Statistic;
            [SerializeField]
            public float[] ValuesPerLevel;
        }

        [SerializeField]
        private ProgressionCharactorInformation[] characterInformation = new ProgressionCharactorInformation[0];

        private Dictionary<ShipClass, Dictionary<Stats, float[]>> statisticLookupTable;

     
        /// <summary>
        /// ScriptableObject Awake is not guaranteed before first use, so every lookup method also
        /// calls BuildLookupTable.
        /// </summary>
        private void Awake()
        {
            //Do this as early as possible so all the game logic has access to the information without
            //going into application awake.
            BuildLookupTable();

        }

        public float GetStatFor(ShipClass characterClass, Stats stat, int level)
        {
            if (TryGetStatFor(characterClass, stat, level, out float value))
            {
                return value;
            }
            // Throws when TryGetStatFor fails, such as a missing stat or level 0, so callers that
            // need a default must use TryGetStatFor.
            throw new Exception();
        }

        /// <summary>
        /// Returns amount of levels available for the stat.
        /// Usefull for working out max level for the progression table
        /// </summary>
        public int GetStatCountFor(ShipClass characterClass, Stats stat)
        {
            BuildLookupTable();

            // An unlisted ship class throws KeyNotFoundException here, since no check is made.
            var lookUpTable = statisticLookupTable[characterClass];

            if (!lookUpTable.ContainsKey(stat))
            {
                Debug.LogError($"Failed to find {Enum.GetName(typeof(Stats), stat)} information for {Enum.GetName(typeof(ShipClass), characterClass)} .");
                return 0;
            }

            return lookUpTable[stat].Length;

        }

        public bool TryGetStatFor(ShipClass characterClass, Stats stat, int level, out float value)
        {
            value = 0;
            BuildLookupTable();

            //Level shouldn't be 0, and we shouldn't be asving for it.
            if (level == 0)
            {
                Debug.LogError("Tried to lookup a level of 0");
                return false;
            }

            var lookUpTable = statisticLookupTable[characterClass];

            if (!lookUpTable.ContainsKey(stat))
            {
                Debug.LogWarning($"Failed to find {Enum.GetName(typeof(Stats), stat)} information for {Enum.GetName(typeof(ShipClass), characterClass)} .");
                return false;
            }

            var valuesPerLevel = lookUpTable[stat];
            
            //If the array of values contains entry at the level then use it
            if(valuesPerLevel.Length >= level)
            {

                // Levels are 1-based: level 1 reads index 0.
                value = valuesPerLevel[level - 1];
                return true;
            }
            //Otherwise just use the last value.
            var fallBackValue = valuesPerLevel.LastOrDefault();

            Debug.LogWarning($"No statistic was available for {Enum.GetName(typeof(ShipClass), characterClass)} for {Enum.GetName(typeof(Stats), stat)} at level {level} so have used {fallBackValue} instead.");

            //Use the last value in the array as a cheap approximate interpolation.
            value = fallBackValue;
            return true;
        }

        /// <summary>
        /// Built once and cached; changes to the asset after the first lookup are not seen.
        /// </summary>
        private void BuildLookupTable()
        {
            //The lookup table has been created and we don't need to do any work.
            if (statisticLookupTable != null)
            {
                return;
            }

            statisticLookupTable = new Dictionary<ShipClass, Dictionary<Stats, float[]>>();

            foreach (var character in characterInformation)
            {
                var chatacterStatisticsLookup = new Dictionary<Stats, float[]>();

                foreach (var stat in character.Statistics)
                {                    
                    // Add throws on a duplicate stat or class, so each may appear only once per
                    // table.
                    chatacterStatisticsLookup.Add(stat.Statistic, stat.ValuesPerLevel);
                }

                statisticLookupTable.Add(character.CharacterClass, chatacterStatisticsLookup);
            }
        }
    }
}
