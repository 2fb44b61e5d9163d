using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class ObstacleAvoidanceBehaviour : Steering
    {
        [SerializeField]
        private float avoidDistance = 1.0f; //How far away we need to be from the object before we can start avoiding

        /// <summary>
        /// This value is replaced every frame in GetSteering. The 25 is used only until the first
        /// GetSteering call, for example in Start or in gizmos.
        /// </summary>
        private float lookahead = 25.0f; //How far ahead the ship will look for objects
        /// <summary>
        /// Lookahead is ForwardSpeed times this ratio, and never less than minLookahead. For
        /// example, a speed of 5 gives 15, and a speed of 0.5 gives 3.
        /// </summary>
        private const float lookAheadToSpeedRatio = 3.0f; //A way to convert our speed into our lookahead
        [SerializeField]
        private float minLookahead = 3.0f;

        [SerializeField]
        [Range(1, 179)]
        private float sideViewAngle = 45.0f; //The angle that the side views look

        [SerializeField]
        private Vector3 SensorOffset;

        [SerializeField]
        bool drawGizmos = false;

        //Create some rays
        Ray forwardRay;
        Ray leftRay;
        Ray rightRay;
        Ray upRay;
        Ray downRay;

        void Start()
        {
            ResetSteering();
        }

        public override void ResetSteering()
        {
            base.ResetSteering();
            adjustRays();
        }

        /// <summary>
        /// The side, up and down rays are built by rotating forward about world axes, not the
        /// ship's own axes.
        /// </summary>
        void adjustRays()
        {
            //set the position for the rays
            Vector3 sensorPosition = transform.TransformPoint(SensorOffset);
            //set the forward ray
            forwardRay = new Ray(sensorPosition, transform.forward * lookahead);
            //set the left ray
            leftRay = new Ray(sensorPosition, Quaternion.Euler(0, -sideViewAngle, 0) * transform.forward * lookahead);
            //set the right ray
            rightRay = new Ray(sensorPosition, Quaternion.Euler(0, sideViewAngle, 0) * transform.forward * lookahead);
            //set the up ray
            upRay = new Ray(sensorPosition, Quaternion.Euler(-sideViewAngle, 0, 0) * transform.forward * lookahead);
            //set the down ray
            downRay = new Ray(sensorPosition, Quaternion.Euler(sideViewAngle, 0, 0) * transform.forward * lookahead);
        }

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            //Determine our lookahead based on our speed
            lookahead = Mathf.Max(steeringbase.ForwardSpeed * lookAheadToSpeedRatio, minLookahead);

            // The rays must be rebuilt after the lookahead changes and after the ship moves.
            adjustRays();

            Vector3 cumulativeAvoidance = Vector3.zero;

            // Check for collisions in the various directions, casting a ray, and moving away if there is an obstruction
            // By treating them each as a forward vector, with various sensor ray offsets

            //offset the sensor forward to steer left side
            checkSensor(forwardRay, Vector3.left * 10, ref cumulativeAvoidance);
            //offset the sensor left to steer right
            checkSensor(leftRay, Vector3.right, ref cumulativeAvoidance);
            //offset the sensor right to steer left
            checkSensor(rightRay, Vector3.left, ref cumulativeAvoidance);
            //offset the sensor up to steer down
            checkSensor(upRay, Vector3.down, ref cumulativeAvoidance);
            //offset the sensor down to steer up
            checkSensor(downRay, Vector3.up * 10, ref cumulativeAvoidance);

            //if there was any avoidance to be done, calculate the final results
            if (cumulativeAvoidance != Vector3.zero)
            {
                SteeringData steeringData = new SteeringData();
                // The rays returned a hit, so a new movement vector is needed.
                cumulativeAvoidance = transform.TransformVector(cumulativeAvoidance);
                // Here the vector is transformed first and normalised afterwards, so the result is
                // unit length whatever the ship's scale.
                cumulativeAvoidance.Normalize();
                steeringData.Direction = cumulativeAvoidance;
                steeringData.Throttle = 1;

                return steeringData;
            }

            return null;
        }

        private bool checkSensor(Ray sensoryRay, Vector3 avoidanceVector, ref Vector3 cumulativeAvoidance)
        {
            //create a variable to get the hit, casting the ray
            RaycastHit hit;
            if (Physics.Raycast(sensoryRay, out hit, lookahead))
            {
                // Hits on this ship's own colliders are ignored. Only the nearest hit on the ray
                // is tested.
                if (hit.collider.transform == transform || hit.collider.transform.parent == transform || hit.collider.GetComponentInParent<ObstacleAvoidanceBehaviour>() == this)//if the hit was this ship
                    return false;

                Debug.DrawRay(sensoryRay.origin, sensoryRay.direction * lookahead, Color.magenta);

                cumulativeAvoidance += avoidanceVector;

                return true;
            }
            else if (drawGizmos)
            {
                Debug.DrawRay(sensoryRay.origin, sensoryRay.direction * lookahead, Color.white);
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            if (drawGizmos)
            {
                adjustRays();

                //draw the rays
                Gizmos.color = Color.red;
                Gizmos.DrawRay(forwardRay.origin, forwardRay.direction * lookahead);

                Gizmos.color = Color.yellow;
                Gizmos.DrawRay(leftRay.origin, leftRay.direction * lookahead);

                Gizmos.color = Color.green;
                Gizmos.DrawRay(rightRay.origin, rightRay.direction * lookahead);

                Gizmos.color = Color.blue;
                Gizmos.DrawRay(upRay.origin, upRay.direction * lookahead);

                Gizmos.color = Color.white;
                Gizmos.DrawRay(downRay.origin, downRay.direction * lookahead);
            }
        }
    }
}
