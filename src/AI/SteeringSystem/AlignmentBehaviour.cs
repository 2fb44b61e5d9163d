/*
 * Steers a ship to match the average velocity of the steerable objects near it, for flocking.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class AlignmentBehaviour : Steering
    {
        [SerializeField]
        private float alignDistance = 8f;


        /// <summary>
        /// Checks every registered steerable object except itself and nulls, and each one closer
        /// than alignDistance adds its velocity. The sum is averaged but not normalised, so
        /// velocities (2,0,0) and (0,0,4) give (1,0,2). Returns null when no neighbour is close
        /// enough.
        /// </summary>
        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            SteeringData steerData = new SteeringData();

            var countFlockNeighbours = 0;

            foreach (var neighbour in SteeringBehaviourManager.SteerableObjects)
            {
                if (neighbour == null) continue;
                if (neighbour == steeringbase) continue;

                var distance = (neighbour.transform.position - steeringbase.transform.position).magnitude;

                if (distance < alignDistance)
                {
                    steerData.Direction += neighbour.Velocity;
                    countFlockNeighbours++;
                }
            }

            if (countFlockNeighbours > 0)
            {
                steerData.Direction = steerData.Direction / countFlockNeighbours;
                return steerData;
            }

            return null;
        }


    }
}
