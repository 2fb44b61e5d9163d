using StellarRaider.Ships;
using UnityEngine;
using UnityEngine.Events;

namespace StellarRaider.Ships.FX
{
    /// <summary>
    /// Fires UnityEvents as health crosses each configured fraction, downward or upward.
    /// </summary>
    public class DamageEffects : MonoBehaviour
    {
        [SerializeField]
        private DamageEffectLevel[] effectLevels = new DamageEffectLevel[0];

        private ShipHealth health;

        private float currentNormalizedHealth = -1;

        private void Awake() 
        {
                health = GetComponentInParent<ShipHealth>();
        }

        private void OnEnable() 
        {
            health.HealthChanged += HealthChanged;
        }

        private void OnDisable()
        {
            health.HealthChanged -= HealthChanged;
        }

        private void HealthChanged(float currentHealth, float maxHealth)
        {       
            // If maxHealth is 0, this gives NaN or infinity, and the threshold comparisons below
            // are all false.
            float normalizedHealth = currentHealth / maxHealth;

            //Ignore it if its the same.
            if(currentNormalizedHealth == normalizedHealth)
            {
                return;
            }

            //Sets the current value is not initialised yet (For the first run of the script)
            if(currentNormalizedHealth == -1)
            {
                currentNormalizedHealth = normalizedHealth;
                return;
            }



            //find the level that has changed.
            foreach(var effect in effectLevels)
            {
                // A value exactly on a threshold counts as at or above it: landing on it is not a
                // fall, leaving it downward is, and returning to it is a rise.
                if(normalizedHealth < effect.normalizedHealthLevel && currentNormalizedHealth >= effect.normalizedHealthLevel)
                {
                    effect.OnFallBellow?.Invoke();
                    continue;
                }

                if(normalizedHealth >= effect.normalizedHealthLevel && currentNormalizedHealth < effect.normalizedHealthLevel)
                {
                    effect.OnRiseAbove?.Invoke();
                }
            }

            currentNormalizedHealth = normalizedHealth;
        }


        [System.Serializable]
        private struct DamageEffectLevel
        {
            [Range(0f,1f)]
            public float normalizedHealthLevel;
            public UnityEvent OnFallBellow;
            public UnityEvent OnRiseAbove;
        }

    }
}
