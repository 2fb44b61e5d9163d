/*
 * Builds the fighter, cargo ship and cargo drop prefabs and registers each under a resource path,
 * so the space scene's Resources.Load calls find them. A flag guards Build, so only the first call
 * builds anything. The drop is built first because the cargo ship's inventory takes it as its drop
 * prefab. Each ship gets a Model child holding its collider and indicator. Its AI events are wired
 * so that death deactivates the root and jumps toggle the model. Each ship also gets steering
 * groups, a Target with that indicator and damage effects that start hidden.
 */
using StellarRaider.AI;
using StellarRaider.AI.SteeringSystem;
using StellarRaider.Collectables;
using StellarRaider.Player;
using StellarRaider.Ships;
using StellarRaider.Ships.AI;
using StellarRaider.Ships.Stats;
using StellarRaider.Weapons;
using UnityEngine;
using UnityEngine.UI;
using static StellarRaider.Example.Parts;

namespace StellarRaider.Example
{
    /// <summary>
    /// The prefabs of the escort fighter, the cargo ship and the cargo drop, registered under
    /// "Prefabs/...". Built once per process, before anything loads Resources.
    /// </summary>
    public static class Prefabs
    {
        private static bool built;

        public static void Build()
        {
            if (built) return;
            // The flag is set before building, so every later call returns at once.
            built = true;
            // The using block disposes the scope returned by BuildingPrefabs after all three are
            // registered, even if a builder throws.
            using (Host.BuildingPrefabs())
            {
                var drop = CargoDrop();
                Host.RegisterResource("Prefabs/CargoDrop", drop);
                Host.RegisterResource("Prefabs/CargoShip", CargoShip(drop));
                Host.RegisterResource("Prefabs/Fighter", Fighter());
            }
        }

        private static GameObject CargoDrop()
        {
            var root = Obj("CargoDrop");
            root.AddComponent<CargoInventory>();
            Add<CargoPickup>(root, "pickupRange", 25f);
            return root;
        }

        /// <summary>The "Model" child holds what a jump hides: the collider and the target indicator.</summary>
        private static GameObject Model(GameObject root, float radius, out Image indicator)
        {
            var model = Obj("Model", root);
            // The radius is 20 for the cargo ship and 5 for the fighter. Screen lists a ship only
            // while a sphere collider like this one is enabled and active.
            model.AddComponent<SphereCollider>().radius = radius;
            indicator = Obj("Indicator", model).AddComponent<Image>();
            return model;
        }

        // On each ship BaseStat comes first, so its Start sets the level before the ship's Start reads its stats.
        private static GameObject CargoShip(GameObject drop)
        {
            var root = Obj("CargoShip");
            var model = Model(root, 20f, out Image indicator);
            Add<BaseStat>(root, "characterClass", ShipClass.Cargo, "startingLevel", 1);
            Add<AICargoShip>(root, "shipName", "Cargo ship", "team", 0,
                "accelleration", 2f, "deccelleration", 2f, "maxForwardSpeed", 20f, "maxReverseSpeed", 5f);
            var health = root.AddComponent<ShipHealth>();
            // The drop point is a child 40 m behind the ship along its z axis.
            Add<CargoInventory>(root, "cargoDropPoint", Obj("DropPoint", root, new Vector3(0f, 0f, -40f)).transform,
                "cargoDropPrefab", drop);
            var controller = Add<AICargoController>(root, "maxAttackChaseRange", 600f);
            WireAI(controller, health, root, model);

            // The cargo ship wanders at throttle 0.3 with full weight and avoids obstacles with
            // the three angled 60 m sensors from Avoidance.
            root.AddComponent<SteeringBehaviourBase>();
            Group(root, Wander(root, 0.3f), 1f);
            Avoidance(root);

            Add<Target>(root, "indicator", indicator);
            // Smoke shows below half health and fire below a quarter; both start inactive, so only
            // the DamageEffects events activate them.
            DamageFx(root, (0.5f, Obj("Smoke", root, active: false)), (0.25f, Obj("Fire", root, active: false)));
            return root;
        }

        private static GameObject Fighter()
        {
            var root = Obj("Fighter");
            var model = Model(root, 5f, out Image indicator);
            Add<BaseStat>(root, "characterClass", ShipClass.Fighter, "startingLevel", 1);
            Add<AIFighterShip>(root, "shipName", "Fighter", "team", 1,
                "accelleration", 15f, "deccelleration", 30f, "maxForwardSpeed", 60f, "maxReverseSpeed", 20f);
            var health = root.AddComponent<ShipHealth>();
            var left = Laser(root, "LaserLeft", new Vector3(-2f, 0f, 2f), 5f, 1.5f);
            var right = Laser(root, "LaserRight", new Vector3(2f, 0f, 2f), 5f, 1.5f);
            // The two lasers, 4 m apart, take turns in round robin, each with fire delay 1.5 and
            // damage 5, aimed from a point 2 m ahead.
            Add<AIWeaponController>(root, "primaryWeaponMode", WeaponMode.RoundRobin,
                "primaryWeapons", new WeaponBase[] { left, right },
                "aimFromPoint", Obj("AimPoint", root, new Vector3(0f, 0f, 2f)),
                "autoAimAngle", 20f, "firingDistance", 400f);
            var controller = root.AddComponent<AIFighterController>();
            WireAI(controller, health, root, model);

            root.AddComponent<SteeringBehaviourBase>();
            var flock = Obj("Flocking", root);
            Add<AlignmentBehaviour>(flock, "alignDistance", 60f);
            flock.AddComponent<CohesionBehaviour>();
            Add<SeparationBehaviour>(flock, "threshold", 40f, "decayCoefficient", -400f);
            var wander = Wander(root, 0.6f);
            var targeting = Obj("Targeting", root);
            var chase = Add<ChaseBehaviour>(targeting, "miniumTargetInRange", 100f, "maxiumTargetInRange", 250f);
            targeting.AddComponent<SeekBehaviour>();
            var arrive = Add<ArriveBehaviour>(targeting, "targetRadius", 30f, "slowRadius", 150f);
            var pursue = targeting.AddComponent<PursueBehaviour>();

            // Only flocking and avoidance start with weight 1, while wander and targeting start at
            // 0. The helper is handed every group plus the wander, chase, arrive and pursue
            // behaviours.
            var helper = root.AddComponent<SteeringGroupHelper>();
            helper.FlockingGroup = Group(root, flock, 1f);
            helper.AvoidanceGroup = Avoidance(root);
            helper.WanderGroup = Group(root, wander, 0f);
            helper.Wander = wander.GetComponent<WanderBehaviour>();
            helper.TargetGroup = Group(root, targeting, 0f);
            helper.Chase = chase;
            helper.Arrive = arrive;
            helper.Pursue = pursue;

            Add<Target>(root, "indicator", indicator);
            DamageFx(root, (0.5f, Obj("Smoke", root, active: false)));
            return root;
        }
    }
}
