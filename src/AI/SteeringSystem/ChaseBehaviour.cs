/*
 * Steers straight at a target while holding a distance band: full throttle when too far, reverse
 * when too close and a proportional throttle in between. The target can also be set to the player
 * ship from the editor context menu.
 */
using StellarRaider.Player;
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class ChaseBehaviour : SteeringTarget
    {
        [SerializeField]
        [Tooltip("Any closer than this and we are too close to the target.")]
        protected float miniumTargetInRange = 10f;

        [SerializeField]
        [Tooltip("Must close to within this distance of the target.")]
        protected float maxiumTargetInRange = 25f;

        /// <summary>
        /// Editor helper that targets the first PlayerShip found in the scene.
        /// </summary>
        [ContextMenu("Target Player - Arrive")]
        private void TargetPlayer()
        {
            var player = GameObject.FindObjectOfType<PlayerShip>();

            if (player != null)
            {
                target = player.transform;
                Debug.Log("Targetting player", this);
            }
        }

        /// <summary>
        /// Returns null with no target. The direction is always the unit vector to the target; only
        /// the throttle depends on the distance band.
        /// </summary>
        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            if (target == null)
            {
                return null;
            }


            SteeringData steerData = new SteeringData();

            var difference = target.position - transform.position;

            difference.Normalize();

            steerData.Direction = difference;

            steerData.Throttle = GetDesiredThrottle();

            return steerData;
        }

        /// <summary>
        /// Throttle is -1 inside miniumTargetInRange, 1 beyond maxiumTargetInRange and linear from
        /// 0 to 1 in between. With 10 and 25, a distance of 17.5 gives (17.5 - 10) / 15 = 0.5.
        /// </summary>
        private float GetDesiredThrottle()
        {
            if (target == null) return 0;
            
            var distance = Vector3.Distance(transform.position, target.position);

            if (distance < miniumTargetInRange)
            {
                return -1;
            }
            else if (distance > maxiumTargetInRange)
            {
                return 1;
            }
            else
            {
                var distanceDelta = maxiumTargetInRange - miniumTargetInRange;
                
                return (distance - miniumTargetInRange) / distanceDelta;
            }
        }

        /// <summary>
        /// The red sphere shows the too-close radius and the yellow one the range the ship must
        /// close within.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, miniumTargetInRange);

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, maxiumTargetInRange);
        }
    }
}
