/*
 * Steers a ship toward the average position of the other registered ships inside a forward view
 * cone, which gives the cohesion part of flocking. With no neighbour in view it returns null, so
 * the combiner ignores it.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class CohesionBehaviour : Steering
    {
        [SerializeField]
        private float viewAngle = 60f;

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            SteeringData steeringData = new SteeringData();

            Vector3 averagePosition = Vector3.zero;
            int nearbyCounter = 0;

            foreach (var otherSteerable in SteeringBehaviourManager.SteerableTransforms)
            {
                if (otherSteerable == null || otherSteerable == steeringbase.transform)
                    continue;

                // Vector3.Angle yields 0 to 180 degrees, so a viewAngle of 60 accepts neighbours
                // within a 120-degree cone around the ship's forward axis.
                if (Vector3.Angle(
                    otherSteerable.position - steeringbase.transform.position,
                    steeringbase.transform.forward) < viewAngle)
                {
                    averagePosition += otherSteerable.position;
                    nearbyCounter++;
                }
            }

            if (nearbyCounter > 0)
            {
                averagePosition /= nearbyCounter;//get avg position within view

                // Throttle is left unset, so this result bends the heading but stays out of the
                // throttle average in GetSteeringData.
                steeringData.Direction = averagePosition - steeringbase.transform.position;
                steeringData.Direction.Normalize();

                return steeringData;
            }

            return null;
        }
    }
}
