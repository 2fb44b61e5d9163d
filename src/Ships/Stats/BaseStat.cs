using System;
using System.ComponentModel;
using UnityEngine;

namespace StellarRaider.Ships.Stats
{
    /// <summary>
    /// Resolves a ship's level from Experiance, or from startingLevel for NPCs, and looks up class
    /// stats in the shared Progression asset.
    /// </summary>
    public class BaseStat : MonoBehaviour
    {
        public delegate void LevelChagnedDelegate(int newLevel, bool passive);

        [SerializeField] private ShipClass characterClass = ShipClass.Error;
        [Description("This only applies to characters that don't have an Experience component (i.e. NPCs).")]
        [Range(1, 10)]
        [SerializeField] private int startingLevel = -1;
        [Description("If this is not set then any modifiers will be ignored.")]
        [SerializeField] private bool shouldUseModifiers = true;

        private Experiance experiance;

        public int Level { get; private set; } = -1;

        /// <summary>
        /// Get the character class
        /// </summary>
        public ShipClass CharacterClass => characterClass;

        /// <summary>
        /// Called when the level has changed.
        /// </summary>
        public event LevelChagnedDelegate LevelChanged;

        /// <summary>
        /// Static so the asset is loaded once and shared by every ship.
        /// </summary>
        private static Progression progression;

        private void Awake()
        {
            if (progression == null)
            {
                progression = Resources.Load<Progression>("Progression");
                if (progression == null)
                {
                    Debug.LogError("Progression file could not be found");
                }
            }

            experiance = GetComponent<Experiance>();
        }

        private void Start()
        {
            if (experiance != null)
            {
                // Passive, so ShipHealth sets max HP without treating the initial level as a level
                // up.
                ExperienceChanged(experiance.ExperiancePoints, true);
            }
            else
            {
                Level = startingLevel;
            }
        }

        private void OnEnable()
        {
            if (experiance != null)
            {
                experiance.ExperienceChanged += ExperienceChanged;
            }
        }

        private void OnDisable()
        {
            if (experiance != null)
            {
                experiance.ExperienceChanged -= ExperienceChanged;
            }
        }

        /// <summary>
        /// Returns the stat for the supplied stat class, otherwise returns the fallback value.
        /// </summary>
        /// <param name="stat">The stat we're looking for.</param>
        /// <param name="fallbackValue">
        /// The value that is returned if no value could be returned the lookup table.
        /// </param>
        /// <returns>Returns a float stat for the class and level supplied.</returns>
        public float TryGetStatFor( Stats stat, float fallbackValue)
        {
            // Level is set in Start, so callers in Awake, or before this Start runs, get the
            // fallback.
            if (Level < 1)
            {
                Debug.LogWarning($"Had to use fallback value for {Enum.GetName(typeof(Stats), stat)} stat as level has not been initialsed yet", this);
                return fallbackValue;
            }

            if(!progression.TryGetStatFor(CharacterClass, stat, Level, out float value))
            {
                return fallbackValue;
            }
            return value;
        }

        /// <summary>
        /// Returns a float for the supplied stat and the current level of
        /// the character, modified by any properties modifiers.
        /// </summary>
        /// <param name="stat">The stat we're looking for.</param>
        /// <returns>Returns a float stat for the class and level supplied.</returns>
        public float GetStatFor( Stats stat)
        {
            var baseValue = GetBaseStatFor(stat);

            GetModifiersFor(stat, out float additive, out float percentage);

            // Flat bonuses apply before percentages. Example: base 100, +20 and +10% gives
            // (100+20)*1.1 = 132.
            return (baseValue + additive) * (1 + (percentage / 100));
        }

        /// <summary>
        /// Returns a float for the supplied stat and the supplied level
        /// the character, modified by any properties modifiers.
        /// </summary>
        public float GetStatFor( Stats stat, int level)
        {
            //Base Value is the value that is based on the character class
            var baseValue = progression.GetStatFor(CharacterClass, stat, level);


            GetModifiersFor( stat, out float additive, out float percentage);

            return (baseValue + additive)  * (1 + (percentage / 100));
        }

        private float GetBaseStatFor( Stats stat)
        {
            if (Level < 1)
            {
                // Before the level is known, stats are read at level 1 rather than failing.
                return progression.GetStatFor( CharacterClass, stat, 1);
            }
            return progression.GetStatFor( CharacterClass, stat, Level);
        }

        /// <summary>
        /// Returns any additive and percentage modifers based on any experience that the
        /// ship may have.
        /// </summary>
        private void GetModifiersFor( Stats stat, out float additive, out float percentage)
        {
            // Modifiers come from every provider on this GameObject only, not its children.
            var modifiers = GetComponents<IStatModifierProvider>();

            additive = 0;
            percentage = 0f;

            if (!shouldUseModifiers) return;

            foreach (var modifier in modifiers)
            {
                //Do the additive first
                foreach (var value in modifier.GetAdditiveStatModifiers(stat))
                {
                    additive += value;
                }

                //then the percentages second.
                foreach (var value in modifier.GetPercentageStatModifiers(stat))
                {
                    percentage += value;
                }

            }

        }

        private int CalculateLevel(float points)
        {
            int level;

            // The level is the first level whose threshold exceeds the points, capped at the table
            // length. Example: thresholds [100,250,500] and 300 points give level 3.
            for (level = 1; level < progression.GetStatCountFor(characterClass, Stats.ExperianceToLevelUp); level++)
            {
                float xp = progression.GetStatFor(characterClass, Stats.ExperianceToLevelUp, level);

                if (points < xp)
                {
                    break;
                }
            }

            return level;
        }

        private void ExperienceChanged(float experiancePoints, bool passive)
        {
            var newLevel = CalculateLevel(experiancePoints);

            if (newLevel != Level)
            {
                Level = newLevel;
                LevelChanged?.Invoke(Level, passive);
            }
        }

        /// <summary>
        /// Always passive, so health max is replaced without keeping damage taken.
        /// </summary>
        internal void SetLevel(int experienceLevel)
        {
            Level = experienceLevel;
            LevelChanged?.Invoke(Level, true);
        }
    }
}
