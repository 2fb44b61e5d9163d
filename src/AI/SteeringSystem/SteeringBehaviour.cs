/*
 * Blends the steering behaviours on a ship each frame and hands the result to the ship's AI, while
 * a scene-wide manager keeps the list of steerable ships that flocking reads.
 * SteeringBehaviourBase finds its Steering components and IAITargetable in Awake, registers on
 * enable, and in Update sends the weighted blend to SetTargetVelocity. The manager must have woken
 * before ships enable, since registration is dropped while no instance exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
    public class SteeringBehaviourBase : MonoBehaviour
    {
        private Steering[] steerings;
        private IAITargetable target;

        /// <summary>
        /// Both fall back to zero when no IAITargetable was found; PursueBehaviour reads
        /// ForwardSpeed from its target's base.
        /// </summary>
        public Vector3 Velocity => target?.GetActualVelocity() ?? Vector3.zero;
        public float ForwardSpeed => target?.GetActualForwardSpeed() ?? 0f;

        void Awake()
        {
            steerings = GetComponents<Steering>();
            target = GetComponentInParent<IAITargetable>();

            if (target == null)
            {
                Debug.LogError("Could not find an AI to send data steering data to.", this);
            }
        }

        private void OnEnable()
        {
            SteeringBehaviourManager.RegisterSteerableObject(this);
        }

        private void OnDisable()
        {
            SteeringBehaviourManager.DeregisterSteerableObject(this);
        }

        [ContextMenu("Reset Steering")]
        private void ResetSteering()
        {
            Awake();

            foreach (var steering in steerings)
            {
                steering.ResetSteering();
            }
        }

        private void Update()
        {
            // While no AI target is found, every frame re-runs Awake to search again.
            if (target == null)
            {
                ResetSteering();
            }

            var steeringData = GetSteeringData(this, steerings);
            // GetSteeringData returns null only after a behaviour threw, so the else branch resets
            // the ship; a null throttle is sent as 0.
            if (steeringData != null)
                target?.SetTargetVelocity(steeringData.Value.Direction, steeringData.Value.Throttle ?? 0.0f);
            else
                ResetSteering();
        }

        /// <summary>
        /// Each non-null result adds Direction times its weight, and only results carrying a
        /// throttle enter a weighted throttle average. A seek at weight 1 (direction (1,0,0),
        /// throttle 1) plus a ThrottleBehaviour at weight 2 (throttle 0.5) gives direction (1,0,0)
        /// and throttle 2/3. SteeringGroup reuses this, so weights apply at every nesting level.
        /// </summary>
        internal static SteeringData? GetSteeringData(SteeringBehaviourBase behaviourBase, Steering[] steerings)
        {
            Vector3 cumulativeMovement = Vector3.zero;
            float cumulativeThrottle = 0;
            float cumulativeWeight = 0;

            try
            {
                foreach (var steering in steerings)
                {
                    if (steering == null || !steering.isActiveAndEnabled)
                        continue;

                    var steer = steering.GetSteering(behaviourBase);

                    if (steer != null)
                    {
                        cumulativeMovement += steer.Value.Direction * steering.Weight;
                        if (steer.Value.Throttle != null)
                        {
                            cumulativeWeight += steering.Weight;
                            cumulativeThrottle += steer.Value.Throttle.Value * steering.Weight;
                        }

                    }
                }

                //Normalize our steering
                cumulativeMovement.Normalize();

                // When no result reported a throttle, Throttle stays null so an enclosing group
                // leaves it out of its own average.
                if (cumulativeWeight != 0)
                {
                    float throttle = cumulativeWeight > 0 ? (cumulativeThrottle / cumulativeWeight) : 0;
                    return new SteeringData()
                    {
                        Direction = cumulativeMovement,
                        Throttle = throttle
                    };
                }
                
                return new SteeringData()
                {
                    Direction = cumulativeMovement,
                    Throttle = null
                };
            }
            catch (Exception e)
            {
                // Any exception from a behaviour is logged and becomes null, which the caller
                // treats as a reset request.
                Debug.LogWarning("Re-setting steering system, " + e.Message, behaviourBase);
                return null;
            }
        }
    }

    public class SteeringBehaviourManager : MonoBehaviour
    {
        private static SteeringBehaviourManager instance;

        public static IReadOnlyCollection<SteeringBehaviourBase> SteerableObjects { get; private set; } = new List<SteeringBehaviourBase>();
        /// <summary>
        /// This is empty until the manager's first Update. Between updates it can still hold ships
        /// that were deregistered or destroyed.
        /// </summary>
        public static IReadOnlyCollection<Transform> SteerableTransforms { get; private set; } = new List<Transform>();
        List<SteeringBehaviourBase> steerableObjects;

        bool requiresUpdate;

        [SerializeField]
        private int ObjectCounter;

        /// <summary>
        /// The first manager to wake becomes the shared instance; any later one destroys its own
        /// component.
        /// </summary>
        void Awake()
        {
            if (instance == null)
            {
                steerableObjects = new List<SteeringBehaviourBase>();
                requiresUpdate = true;
                instance = this;
            }
            else
                Destroy(this);
        }

        public static void RegisterSteerableObject(SteeringBehaviourBase obj)
        {
            if (instance == null) return;
            // Duplicate registrations and removals of unknown ships are ignored; real changes flag
            // a rebuild.
            if (instance.steerableObjects.Contains(obj)) return;

            instance.requiresUpdate = true;

            instance.steerableObjects.Add(obj);
        }

        public static void DeregisterSteerableObject(SteeringBehaviourBase obj)
        {
            if (instance == null) return;
            if (!instance.steerableObjects.Contains(obj)) return;

            instance.requiresUpdate = true;

            instance.steerableObjects.Remove(obj);
        }

        void Update()
        {
            int startCount = steerableObjects.Count;

            // Destroyed ships compare equal to null in Unity, so they are pruned here and the
            // changed count forces a rebuild.
            steerableObjects.RemoveAll(a => a == null);

            if (startCount != steerableObjects.Count)
                requiresUpdate = true;

            if (requiresUpdate)
            {
                requiresUpdate = false;
                SteerableObjects = steerableObjects;
                SteerableTransforms = steerableObjects.Select(a => a != null ? a.transform : null).ToList();

                ObjectCounter = steerableObjects.Count;
            }
        }
    }
}
