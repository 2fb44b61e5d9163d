using StellarRaider.AI.SteeringSystem;
using UnityEngine;

namespace StellarRaider.Ships.AI
{
    /// <summary>
    /// A ship flown by the steering system: it turns toward the steering direction at its
    /// AIRotationPower (degrees per second) and flies forward at the steering throttle.
    /// </summary>
    public abstract class AIShip : Ship, IAITargetable
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            CanSelect = true;
        }

        /// <summary>
        /// A disabled ship has jumped away, so the scanner may no longer hold it.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            CanSelect = false;
        }

        public void SetTargetVelocity(Vector3 direction, float throttle)
        {
            if (direction != Vector3.zero)
            {
                var rotationPower = Stat.GetStatFor(Stats.Stats.AIRotationPower);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), rotationPower * Time.deltaTime);
            }

            throttlePosition = Mathf.Clamp(throttle, -1, 1);
            CalculateTargetSpeed();
        }

        public Vector3 GetActualVelocity()
        {
            return transform.forward * forwardSpeed;
        }

        public float GetActualForwardSpeed()
        {
            return forwardSpeed;
        }

        protected override void HandleMovement()
        {
            SetSpeed();

            if (forwardSpeed != 0f)
            {
                transform.position += (forwardSpeed * Time.deltaTime * transform.forward);
            }
        }

        /// <summary>
        /// AI ships don't boost.
        /// </summary>
        protected override void HandleBoosting()
        {
        }
    }
}
