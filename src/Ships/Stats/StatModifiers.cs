using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StellarRaider.Ships.Stats
{
    /// <summary>
    /// Stat modifiers set in the inspector; BaseStat adds them to the stats of the ship they sit on.
    /// </summary>
    public class StatModifiers : MonoBehaviour, IStatModifierProvider
    {
        [Serializable]
        private struct Modifier
        {
            public Stats stat;
            public float additive;
            public float percentage;
        }

        [SerializeField]
        private Modifier[] modifiers = new Modifier[0];

        public IEnumerable<float> GetAdditiveStatModifiers(Stats stat)
        {
            return modifiers.Where(modifier => modifier.stat == stat).Select(modifier => modifier.additive);
        }

        public IEnumerable<float> GetPercentageStatModifiers(Stats stat)
        {
            return modifiers.Where(modifier => modifier.stat == stat).Select(modifier => modifier.percentage);
        }
    }
}
