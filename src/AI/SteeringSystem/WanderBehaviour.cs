using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    /// <summary>
    /// Heads for a point on a sphere ahead of the ship that drifts at random each frame, so the
    /// heading wanders around the ship's forward. It gives no throttle.
    /// </summary>
    public class WanderBehaviour : Steering
    {
        [SerializeField]
        private float wanderDistance = 20f;

        [SerializeField]
        private float wanderRadius = 10f;

        [SerializeField]
        private float wanderJitter = 2f;

        private Vector3 wanderTarget;

        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            // The target is kept on the sphere, so the drift never takes the heading more than
            // asin(radius / distance) off forward.
            wanderTarget += Random.onUnitSphere * wanderJitter;
            wanderTarget = wanderTarget.normalized * wanderRadius;

            SteeringData steeringData = new SteeringData();
            steeringData.Direction = steeringbase.transform.forward * wanderDistance + steeringbase.transform.TransformDirection(wanderTarget);
            steeringData.Direction.Normalize();

            return steeringData;
        }
    }
}
