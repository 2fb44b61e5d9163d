using System.Collections.Generic;
using FMODUnity;
using StellarRaider.AI.SteeringSystem;
using StellarRaider.Ships;
using StellarRaider.Ships.FX;
using StellarRaider.Weapons;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace StellarRaider.Example
{
    /// <summary>
    /// Small builders shared by the scenes and the prefabs: objects, components with their inspector
    /// values, UI pieces, lasers, damage effects and steering groups, stored as a scene would store them.
    /// </summary>
    internal static class Parts
    {
        public static GameObject Obj(string name, GameObject parent = null, Vector3 at = default(Vector3), bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = at;
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>Adds a component and sets its inspector fields: Add&lt;T&gt;(go, "field", value, ...).</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        /// <summary>A UnityEvent field as the inspector shows it: never null.</summary>
        public static UnityEvent Event(object target, string field)
        {
            var ev = Host.Get<UnityEvent>(target, field);
            if (ev == null) Host.Set(target, field, ev = new UnityEvent());
            return ev;
        }

        public static void SetActiveOn(UnityEvent ev, GameObject go, bool active)
        {
            UnityEventTools.AddBoolPersistentListener(ev, go.SetActive, active);
        }

        public static TMP_Text Text(GameObject parent, string name, string text = "", bool active = true)
        {
            var t = Obj(name, parent, active: active).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static Slider Bar(GameObject parent, string name)
        {
            return Obj(name, parent).AddComponent<Slider>();
        }

        /// <summary>A button named after what it does, its label on the same object.</summary>
        public static Button Button(GameObject parent, string name, string label, UnityAction click)
        {
            var go = Obj(name, parent);
            go.AddComponent<TextMeshProUGUI>().text = label;
            var button = go.AddComponent<Button>();
            UnityEventTools.AddPersistentListener(button.onClick, click);
            return button;
        }

        /// <summary>An FMOD emitter for the event at that path; music plays from Start until destroyed.</summary>
        public static StudioEventEmitter Emitter(GameObject go, string path, bool playOnStart)
        {
            var emitter = go.AddComponent<StudioEventEmitter>();
            emitter.EventReference = new EventReference { Path = path };
            if (playOnStart)
            {
                emitter.PlayEvent = EmitterGameEvent.ObjectStart;
                emitter.StopEvent = EmitterGameEvent.ObjectDestroy;
            }
            return emitter;
        }

        /// <summary>A laser cannon: the weapon, and a child with the particle system that shoots ~800 m.</summary>
        public static LaserCannonWeapon Laser(GameObject ship, string name, Vector3 at, float damage, float fireDelay)
        {
            var gun = Obj(name, ship, at);
            var beam = Obj("Beam", gun);
            var particles = beam.AddComponent<ParticleSystem>();
            var main = particles.main;
            main.startSpeed = 400f;
            main.startLifetime = 2f;
            beam.AddComponent<ParticleSystemRenderer>();
            beam.AddComponent<Projectile>();
            return Add<LaserCannonWeapon>(gun, "fireDelay", fireDelay, "baseWeaponDamage", damage, "laserParticalsObject", beam);
        }

        /// <summary>DamageEffects: each effect object shows when health falls below its level, hides when it rises back.</summary>
        public static DamageEffects DamageFx(GameObject ship, params (float level, GameObject effect)[] levels)
        {
            var type = Host.Nested(typeof(DamageEffects), "DamageEffectLevel");
            var entries = new List<object>();
            foreach (var (level, effect) in levels)
            {
                var fall = new UnityEvent();
                var rise = new UnityEvent();
                SetActiveOn(fall, effect, true);
                SetActiveOn(rise, effect, false);
                entries.Add(Host.Make(type, "normalizedHealthLevel", level, "OnFallBellow", fall, "OnRiseAbove", rise));
            }
            return Add<DamageEffects>(ship, "effectLevels", entries.ToArray());
        }

        /// <summary>An AI ship leaves the scene when it dies; jumping away hides its model (collider and indicator).</summary>
        public static void WireAI(AIControllerBase controller, ShipHealth health, GameObject root, GameObject model)
        {
            SetActiveOn(Event(health, "OnDeath"), root, false);
            SetActiveOn(Event(controller, "OnJumpAway"), model, false);
            SetActiveOn(Event(controller, "OnJumpIn"), model, true);
        }

        /// <summary>A SteeringGroup on the ship blending the behaviours on the given child.</summary>
        public static SteeringGroup Group(GameObject ship, GameObject behaviours, float weight)
        {
            return Add<SteeringGroup>(ship, "SteeringBehaviours", behaviours, "weight", weight);
        }

        public static SteeringGroup Avoidance(GameObject ship)
        {
            var holder = Obj("Avoidance", ship);
            Add<ObstacleAvoidanceBehaviour>(holder, "minLookahead", 20f);
            var sensor = Host.Nested(typeof(FixedLengthObstacleAvoidanceBehaviour), "SensorLocation");
            Add<FixedLengthObstacleAvoidanceBehaviour>(holder, "sensors", new[]
            {
                Host.Make(sensor, "lookahead", 60f, "rayVector", new Vector3(-0.5f, 0f, 1f), "avoidanceVector", Vector3.right),
                Host.Make(sensor, "lookahead", 60f, "rayVector", new Vector3(0.5f, 0f, 1f), "avoidanceVector", Vector3.left),
                Host.Make(sensor, "lookahead", 60f, "rayVector", new Vector3(0f, -0.5f, 1f), "avoidanceVector", Vector3.up),
            });
            return Group(ship, holder, 1f);
        }

        public static GameObject Wander(GameObject ship, float throttle)
        {
            var holder = Obj("Wander", ship);
            holder.AddComponent<WanderBehaviour>();
            Add<ThrottleBehaviour>(holder, "throttle", throttle);
            return holder;
        }
    }
}
