/*
 * Lets the Steering components on another GameObject act as one weighted behaviour, blended with
 * the same combiner the ship uses.
 */
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class SteeringGroup : Steering
    {
        [SerializeField]
        private GameObject SteeringBehaviours;


        private Steering[] steerings;
        private void Awake()
        {
            steerings = SteeringBehaviours.GetComponents<Steering>();
        }

        [ContextMenu("Reset Steering")]
        public override void ResetSteering()
        {
            // Re-running Awake re-collects the child components before each is reset.
            Awake();

            foreach (var steering in steerings)
            {
                steering.ResetSteering();
            }
        }


        //get the 'directions' for all the steering components, add them up, and return them...
        public override SteeringData? GetSteering(SteeringBehaviourBase steeringbase)
        {
            // A zero weight skips evaluating the children entirely.
            if (Weight == 0)
                return null;

            return SteeringBehaviourBase.GetSteeringData(steeringbase, steerings);

        }
    }
}
