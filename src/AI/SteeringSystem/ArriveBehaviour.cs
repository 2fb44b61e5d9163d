/*
 * Steers toward a target and slows down on approach, stopping inside targetRadius.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class ArriveBehaviour : SteeringTarget
    {
        [SerializeField]
        private float targetRadius = 10f;

        [SerializeField]
        private float slowRadius = 50f;

        /// <summary>
        /// Returns null with no target. Within targetRadius the direction is zero. Otherwise the
        /// direction points at the target, with throttle 1 beyond slowRadius and distance /
        /// slowRadius inside it. For example, 25 of 50 gives 0.5, so with the defaults throttle
        /// ranges from 0.2 to 1. Distance is measured from this component's own transform.
        /// </summary>
        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            if (target == null)
            {
                return null;
            }


            SteeringData steerData = new SteeringData();

            var difference = target.position - transform.position;
            var distance = difference.magnitude;

            if (distance < targetRadius)
            {
                steerData.Direction = Vector3.zero;
                return steerData;
            }

            float decelerationSpeed;

            if (distance > slowRadius)
            {
                decelerationSpeed = 1f;
            }
            else
            {
                decelerationSpeed = distance / slowRadius;
            }

            difference.Normalize();
            steerData.Direction = difference;
            steerData.Throttle = decelerationSpeed;

            return steerData;
        }



    }
}
