/*
 * Steers toward where a target ship is expected to be a short time ahead, projecting it along its
 * forward axis by its forward speed, and asks for full throttle. Without a target it returns null.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class PursueBehaviour : Steering
    {
        [SerializeField]
        private float maxPrediction = 2.0f;
        [SerializeField]
        private SteeringBehaviourBase target;

        /// <summary>
        /// Editor menu action that picks the player ship and uses its child SteeringBehaviourBase,
        /// which supplies the forward speed the prediction needs.
        /// </summary>
        [ContextMenu("Target Player - Persue")]
        private void TargetPlayer()
        {
            var player = FindObjectOfType<StellarRaider.Player.PlayerShip>();
            if (player != null)
            {
                var steering = player.GetComponentInChildren<SteeringBehaviourBase>();
                if (steering != null)
                {
                    target = steering;
                    Debug.Log("Targetting player", this);
                }
            }
        }

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            if (target == null)
            {
                return null;
            }
            
            SteeringData steering = new SteeringData();
            Vector3 direction = target.transform.position - transform.position;

            float distance = direction.magnitude;
            float speed = target.ForwardSpeed;

            float prediction;
            // Prediction is maxPrediction unless the target would cover the gap sooner. With
            // distance 40 and maxPrediction 2, speed 10 gives 2 s and a 20-unit lead, while speed
            // 50 gives 0.8 s and a 40-unit lead, so the lead never exceeds the current distance.
            if (speed <= distance / maxPrediction)
            {
                prediction = maxPrediction;
            }
            else
            {
                prediction = distance / speed;
            }

            // The prediction is a time in seconds, so the lead along the target's forward axis is
            // the distance the target covers in it.
            Vector3 predictedTarget = target.transform.position + target.transform.forward * (speed * prediction);

            Debug.DrawLine(transform.position, predictedTarget, Color.magenta);
            Debug.DrawLine(target.transform.position, predictedTarget, Color.blue);

            steering.Direction = predictedTarget - transform.position;
            steering.Direction.Normalize();
            steering.Throttle = 1;

            return steering;
        }
    }
}
