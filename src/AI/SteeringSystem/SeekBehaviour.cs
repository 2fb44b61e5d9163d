/*
 * Points a ship straight at a target transform's current position with full throttle, and returns
 * null when no target is set.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class SeekBehaviour : Steering
    {
        [SerializeField]
        private Transform target;

        /// <summary>
        /// Editor menu action that sets the target to the player ship's transform, if one is in the
        /// scene.
        /// </summary>
        [ContextMenu("Target Player - Seek")]
        private void TargetPlayer()
        {
            var player = FindObjectOfType<StellarRaider.Player.PlayerShip>();
            if (player != null)
            {
                target = player.transform;
                Debug.Log("Targetting player", this);
            }
        }

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            if (target == null)
            {
                return null;
            }

            SteeringData steeringData = new SteeringData();
            //get the movement vector
            steeringData.Direction = target.position - transform.position;

            steeringData.Direction.Normalize();
            steeringData.Throttle = 1;

            return steeringData;
        }
    }
}
