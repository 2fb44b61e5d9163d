/*
 * Base for every steering behaviour: each returns an optional SteeringData, carries a weight the
 * combiner scales it by, and records the ship it steers. SteeringTarget adds a settable target
 * transform.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public abstract class Steering : MonoBehaviour
    {
        [SerializeField]
        private float weight = 1;

        protected GameObject baseGameObject;

        public abstract SteeringData? GetSteering(SteeringBehaviourBase steeringbase);

        public float Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        private void Awake()
        {
            // Needs a SteeringBehaviourBase on this object or an ancestor; without one the
            // .gameObject access throws.
            baseGameObject = GetComponentInParent<SteeringBehaviourBase>().gameObject;
        }

        /// <summary>
        /// Does nothing by default; overrides rebuild cached state when the ship resets its
        /// steering.
        /// </summary>
        public virtual void ResetSteering()
        {

        }
    }

    public abstract class SteeringTarget : Steering
    {


        [SerializeField]
        protected Transform target;

        [ContextMenu("Target Player")]
        private void TargetPlayer()
        {
            var player = FindObjectOfType<StellarRaider.Player.PlayerShip>();
            if (player != null)
            {
                target = player.transform;
            }
        }

        public void SetTarget(Transform newTarget)
        {
            target = newTarget;
        }
    }
}
