/*
 * Switches a ship between flocking, wandering and targeting by giving one group weight 1 and the
 * others 0. Because a SteeringGroup with zero weight returns null, only the chosen group is
 * evaluated. AvoidanceGroup keeps whatever weight it already has in every mode.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class SteeringGroupHelper : MonoBehaviour
    {
        [Header("Flocking")]
        public SteeringGroup FlockingGroup;

        [Header("Avoidance")]
        public SteeringGroup AvoidanceGroup;

        [Header("Wander")]
        public SteeringGroup WanderGroup;
        public WanderBehaviour Wander;

        [Header("Targetting")]
        public SteeringGroup TargetGroup;

        public PursueBehaviour Pursue;
        public ArriveBehaviour Arrive;
        public ChaseBehaviour Chase;

        public void SetToFlock()
        {
            FlockingGroup.Weight = 1;
            WanderGroup.Weight = 0;
            TargetGroup.Weight = 0;
        }
        public void SetToTarget()
        {
            FlockingGroup.Weight = 0;
            WanderGroup.Weight = 0;
            TargetGroup.Weight = 1;
        }

        public void SetToWander()
        {
            FlockingGroup.Weight = 0;
            WanderGroup.Weight = 1;
            TargetGroup.Weight = 0;
        }
    }
}
