/*
 * Supplies only a fixed throttle between -1 and 1; its direction stays zero, and a zero weight
 * keeps it out of the throttle average.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class ThrottleBehaviour : Steering
    {
        [SerializeField, Range(-1f, 1f)]
        private float throttle;

        void Start()
        {
        }

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            if (Weight == 0)
                return null;

            var steering = new SteeringData();
            steering.Throttle = throttle;
            return steering;
        }
    }
}
