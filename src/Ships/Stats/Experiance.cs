using UnityEngine;

namespace StellarRaider.Ships.Stats
{
    /// <summary>
    /// BaseStat listens to ExperienceChanged to recalculate the level.
    /// </summary>
    [RequireComponent(typeof(BaseStat))]
    public class Experiance : MonoBehaviour
    {
        public delegate void ExperienceChagnedDelegate(float experiencePoints, bool passive);
        [Min(0)][SerializeField] private float experiencePoints = 0f;

        public float ExperiancePoints => experiencePoints;

        public event ExperienceChagnedDelegate ExperienceChanged;

        /// <summary>
        /// Give the character more experience.
        /// This will add to their total amount, which
        /// may result in level increase.
        /// </summary>
        /// <param name="experience">Amount to give the character.</param>
        public void GiveExperience(float experience)
        {
            // Negative amounts are not rejected here and can lower the total below the inspector
            // minimum.
            experiencePoints += experience;

            // Not passive, so a level up keeps the same damage taken in ShipHealth.
            ExperienceChanged?.Invoke(experiencePoints, false);
            
        }
    }
}
