/*
 * Tests how steering behaviours are combined into one SteeringData: directions are weighted, and
 * the throttle is averaged only over behaviours that supply one. It also covers nested
 * SteeringGroup blending and pursuit that leads a moving target. Ship builds an inactive object
 * holding a SteeringBehaviourBase, and each test adds its behaviours before activating it. Blend
 * calls the static GetSteeringData and unwraps the nullable result, so it throws if nothing
 * contributes.
 */
using StellarRaider.AI.SteeringSystem;
using StellarRaider.Ships.AI;
using StellarRaider.Ships.Stats;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesSteering
    {
        /// <summary>A ship at the origin facing +z, built inactive so its Awakes see every behaviour.</summary>
        private static GameObject Ship(out SteeringBehaviourBase steeringBase)
        {
            Play.World();
            var ship = new GameObject("Ship");
            ship.SetActive(false);
            steeringBase = ship.AddComponent<SteeringBehaviourBase>();
            return ship;
        }

        private static SteeringData Blend(SteeringBehaviourBase b, params Steering[] s) =>
            SteeringBehaviourBase.GetSteeringData(b, s).Value;

        [Fact]
        public void BlendWeighsDirectionsAndAveragesThrottleOnlyOverBehavioursGivingOne()
        {
            var ship = Ship(out var steeringBase);
            var right = new GameObject("Right");
            right.transform.position = new Vector3(50f, 0f, 0f);
            var seek = Play.Add<SeekBehaviour>(ship, "target", right.transform);                       // +x, throttle 1
            var ahead = Play.Add<WanderBehaviour>(ship, "wanderRadius", 0f, "weight", 3f);             // +z, no throttle
            var slow = Play.Add<ThrottleBehaviour>(ship, "throttle", -0.5f, "weight", 3f);             // throttle only
            ship.AddComponent<SeekBehaviour>();                                                         // no target: no part
            Play.Add<ThrottleBehaviour>(ship, "throttle", 1f, "weight", 5f).enabled = false;            // disabled: no part
            ship.SetActive(true);

            var all = Blend(steeringBase, ship.GetComponents<Steering>());
            // Seek's +x at weight 1 and the wander's +z at weight 3 sum to (1, 0, 3) before
            // normalising. Unity's == on vectors compares approximately.
            Assert.True(all.Direction == new Vector3(1f, 0f, 3f).normalized, all.Direction.ToString());
            Assert.Equal(-0.125f, all.Throttle.Value, 4);   // (1*1 - 0.5*3) / (1 + 3): the wander's weight is left out

            // A wander alone gives a direction but a null throttle, so a missing throttle stays
            // null rather than becoming 0.
            var directionOnly = Blend(steeringBase, ahead);
            Assert.Null(directionOnly.Throttle);
            Assert.True(directionOnly.Direction == Vector3.forward);

            slow.Weight = -3f;   // total throttle weight 1 - 3 < 0: throttle 0
            Assert.Equal(0f, Blend(steeringBase, seek, slow).Throttle);
        }

        [Fact]
        public void GroupBlendsItsOwnBehavioursAndAtWeightZeroGivesNothing()
        {
            var ship = Ship(out var steeringBase);
            var inner = new GameObject("Inner");
            // The behaviours on this child object belong to the group, which reaches the child
            // through its SteeringBehaviours field.
            inner.transform.SetParent(ship.transform, false);
            Play.Add<ThrottleBehaviour>(inner, "throttle", 0.6f);
            Play.Add<WanderBehaviour>(inner, "wanderRadius", 0f);
            var group = Play.Add<SteeringGroup>(ship, "SteeringBehaviours", inner, "weight", 2f);
            var broken = ship.AddComponent<SteeringGroup>();   // no SteeringBehaviours: its Awake fails
            ship.SetActive(true);

            // The group's weight of 2 does not scale its output: the direction and the 0.6
            // throttle are simply its children's values.
            var data = group.GetSteering(steeringBase).Value;
            Assert.True(data.Direction == Vector3.forward);
            Assert.Equal(0.6f, data.Throttle.Value, 4);

            group.Weight = 0f;
            // At weight 0 the group contributes nothing and returns null.
            Assert.Null(group.GetSteering(steeringBase));

            // The log is cleared so the check sees only what the broken group logs when asked for
            // steering.
            Play.Log.Clear();
            Assert.Null(broken.GetSteering(steeringBase));
            Assert.Contains(Play.Log, l => l.StartsWith("Warning: Re-setting steering system"));
        }

        [Fact]
        public void PursuitAimsWhereTheTargetWillBe()
        {
            var ship = Ship(out var steeringBase);
            var pursue = ship.AddComponent<PursueBehaviour>();
            var target = new GameObject("Target");
            // The target is kept inactive so that its AIFighterShip and steering base wake after
            // its BaseStat is configured.
            target.SetActive(false);
            Play.Add<BaseStat>(target, "characterClass", ShipClass.Fighter, "startingLevel", 1);
            var mover = target.AddComponent<AIFighterShip>();
            var targetBase = target.AddComponent<SteeringBehaviourBase>();
            target.SetActive(true);
            ship.SetActive(true);
            target.transform.position = new Vector3(0f, 0f, 100f);
            // The target sits 100 m ahead on +z, heading along +x at the 30 m/s set below.
            target.transform.rotation = Quaternion.LookRotation(Vector3.right);
            Host.Set(mover, "forwardSpeed", 30f);
            Host.Set(pursue, "target", targetBase);

            var aim = pursue.GetSteering(steeringBase).Value.Direction;
            // The aim point lies 60 m along the target's heading from where it is now.
            Assert.True(Vector3.Angle(aim, new Vector3(60f, 0f, 100f)) < 0.1f, aim.ToString());   // 2 s ahead at 30 m/s
        }
    }
}
