/*
 * Pushes a ship away from every other registered ship closer than threshold, with strength falling
 * off as the inverse square of distance. Returns null when none are that close.
 */
using System.Linq;
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class SeparationBehaviour : Steering
    {
        [SerializeField]
        private float threshold = 20;
        [SerializeField]
        private float decayCoefficient = -25f;

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            SteeringData steeringData = new SteeringData();

            foreach (var otherSteerable in SteeringBehaviourManager.SteerableTransforms)
            {
                if (otherSteerable == null || otherSteerable == steeringbase.transform)
                    continue;

                Vector3 direction = otherSteerable.transform.position - baseGameObject.transform.position;
                float distance = direction.magnitude;
                if (distance < threshold)
                {
                    // With the default coefficient of -25 the strength is negative, so the added
                    // vector points away: -1 at distance 5, -0.25 at 10. The cap of 1 only applies
                    // for a positive coefficient.
                    float strength = Mathf.Min(decayCoefficient / (distance * distance), 1);
                    direction.Normalize();
                    steeringData.Direction += strength * direction;
                }
            }

            // The sum is not normalized, so a crowded ship weighs more in the combined heading.
            if (steeringData.Direction != Vector3.zero)
                return steeringData;
            return null;
        }
    }
}
