/*
 * Casts a configurable set of ship-relative rays each frame and adds each sensor's own avoidance
 * vector when its ray hits something other than this ship. The sum is normalized, turned into
 * world space and returned with full throttle, or null when nothing was hit. Sensor offsets, ray
 * directions and avoidance vectors are authored in the ship's local space, so adjustRays must
 * place the rays at the ship's current pose before any cast.
 */
using System;
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class FixedLengthObstacleAvoidanceBehaviour : Steering
    {
        [SerializeField]
        private SensorLocation[] sensors = new SensorLocation[0];

        [SerializeField]
        bool drawGizmos = false;

        void Start()
        {
            ResetSteering();
        }

        public override void ResetSteering()
        {
            base.ResetSteering();
            adjustRays();
        }

        void adjustRays()
        {
            // Writes through the array index because SensorLocation is a struct; assigning to a
            // foreach copy would leave the stored ray unchanged.
            for (int i = 0; i < sensors.Length; i++)
            {
                //set the position for the rays
                Vector3 sensorPosition = transform.TransformPoint(sensors[i].sensorOffset);
                //set the direction for the rays
                Vector3 sensorDirection = transform.TransformVector(sensors[i].rayVector);
                //set the rays themselves
                sensors[i].ray = new Ray(sensorPosition, sensorDirection * sensors[i].lookahead);
            }
        }

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            // The rays are stored in world space and go stale once the ship moves, so they are
            // rebuilt on every call.
            adjustRays();

            Vector3 cumulativeAvoidance = Vector3.zero;

            for (int i = 0; i < sensors.Length; i++)
            {
                checkSensor(sensors[i], ref cumulativeAvoidance);
            }

            //if there was any avoidance to be done, calculate the final results
            if (cumulativeAvoidance != Vector3.zero)
            {
                cumulativeAvoidance.Normalize();

                SteeringData steeringData = new SteeringData();
                // Avoidance vectors are local, so a sensor whose avoidanceVector is (-1,0,0)
                // pushes toward the ship's own left whatever its world orientation.
                cumulativeAvoidance = transform.TransformVector(cumulativeAvoidance);
                steeringData.Direction = cumulativeAvoidance;
                steeringData.Throttle = 1;

                return steeringData;
            }

            return null;
        }

        private bool checkSensor(SensorLocation sensor, ref Vector3 cumulativeAvoidance)
        {
            //create a variable to get the hit, casting the ray
            RaycastHit hit;
            // Unity stores a ray's direction normalized, so each cast's reach comes from the
            // lookahead distance passed here.
            if (Physics.Raycast(sensor.ray, out hit, sensor.lookahead))
            {
                // Hits on this ship's own colliders are ignored, so the ship never steers away
                // from itself.
                if (hit.collider.transform == transform || hit.collider.transform.parent == baseGameObject || hit.collider.GetComponentInParent<SteeringBehaviourBase>()?.gameObject == baseGameObject)//if the hit was this ship
                    return false;

                Debug.DrawRay(sensor.ray.origin, sensor.ray.direction * sensor.lookahead, Color.magenta);

                cumulativeAvoidance += sensor.avoidanceVector;

                return true;
            }
            else if (drawGizmos)
            {
                Debug.DrawRay(sensor.ray.origin, sensor.ray.direction * sensor.lookahead, Color.white);
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            if (drawGizmos)
            {
                adjustRays();

                Gizmos.color = Color.cyan;

                foreach (var sensor in sensors)
                {
                    Gizmos.DrawRay(sensor.ray.origin, sensor.ray.direction * sensor.lookahead);

                }

            }
        }

        [Serializable]
        struct SensorLocation
        {
            public float lookahead;
            public Vector3 rayVector;
            public Vector3 sensorOffset;
            public Vector3 avoidanceVector;
            public Ray ray;
        }
    }
}
