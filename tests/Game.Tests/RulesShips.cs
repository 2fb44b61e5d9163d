/*
 * Exercises ship rules on GameObjects built from components: health, death and the experience
 * reward, levelling with delayed repair, and AI fighter steering. Ship configures BaseStat with a
 * class and starting level before the other components wake. Host.Set writes private fields, and
 * Host.Step and Host.Run advance simulated time. Expected numbers come from the stat values noted
 * beside the calls.
 */
using StellarRaider.Ships;
using StellarRaider.Ships.AI;
using StellarRaider.Ships.Stats;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesShips
    {
        /// <summary>A ship of that class, built inactive so every Awake sees its siblings, then started.</summary>
        private static GameObject Ship(ShipClass shipClass, int level, params System.Type[] components)
        {
            var ship = new GameObject(shipClass.ToString());
            ship.SetActive(false);
            Play.Add<BaseStat>(ship, "characterClass", shipClass, "startingLevel", level);
            // Components are added in the order given. While the object is inactive, none of their
            // Awake methods runs until SetActive(true).
            foreach (var type in components) ship.AddComponent(type);
            ship.SetActive(true);
            return ship;
        }

        [Fact]
        public void DeathComesOnceAndRewardsTheKillerWhileInvulnerabilityBlocksDamage()
        {
            Play.World();
            var killer = Ship(ShipClass.Player, 1, typeof(Experiance));
            var victim = Ship(ShipClass.Fighter, 2, typeof(ShipHealth));   // 50 HP, reward 30
            var health = victim.GetComponent<ShipHealth>();
            int deaths = 0;
            var onDeath = new UnityEvent();
            // The listener counts each OnDeath call and deals more damage to the wreck only on the
            // first one. The later check that deaths is 1 shows that this re-entrant hit does not
            // raise death again.
            onDeath.AddListener(() => { if (deaths++ == 0) health.TakeDamage(10f, killer); });   // an explosion hits the wreck
            // The health component's OnDeath is replaced with this event before the first step.
            Host.Set(health, "OnDeath", onDeath);
            Host.Step(0.02f);
            Assert.Equal(50f, health.HealthPoints);

            health.TakeDamage(10f, (Ship)null);   // no attacker: ignored
            // While invulnerable, 40 damage leaves 50 HP. Once that is cleared, 20 damage brings
            // 50 down to 30.
            health.SetInvunerable(true);
            health.TakeDamage(40f, killer);
            Assert.Equal(50f, health.HealthPoints);
            health.SetInvunerable(false);
            health.TakeDamage(20f, killer);
            Assert.Equal(30f, health.HealthPoints);

            // After two lethal hits in a row, health sits at 0, death has fired once, and the
            // killer has gained the victim's reward of 30 just once.
            health.TakeDamage(100f, killer);
            health.TakeDamage(100f, killer);
            Assert.True(health.IsDead());
            Assert.Equal(0f, health.HealthPoints);
            Assert.Equal(1, deaths);
            Assert.Equal(30f, killer.GetComponent<Experiance>().ExperiancePoints);
        }

        [Fact]
        public void LevelUpKeepsTheDamageTakenAndRepairWaitsForItsDelay()
        {
            Play.World();
            var ship = Ship(ShipClass.Player, 1, typeof(Experiance), typeof(ShipHealth), typeof(Repair));   // 100 HP; repair 2/s after 5 s
            var health = ship.GetComponent<ShipHealth>();
            var repair = ship.GetComponent<Repair>();
            Host.Step(0.02f);

            // Unlike the null Ship above, a null GameObject attacker still deals damage, so 100 HP
            // becomes 70.
            health.TakeDamage(30f, (GameObject)null);
            ship.GetComponent<Experiance>().GiveExperience(100f);   // level 2: 120 max
            // Raising the maximum from 100 to 120 keeps the 30 damage already taken, so health is
            // 90 rather than 70 or full.
            Assert.Equal(120f, health.MaxHealthPoints);
            Assert.Equal(90f, health.HealthPoints);

            // 4.9 s is still inside the 5 s delay, so nothing is repaired yet.
            Host.Run(4.9f);
            Assert.Equal(90f, health.HealthPoints);
            Assert.False(repair.IsRepairing);
            Host.Run(1f);   // repair since about 5.02 s
            Assert.True(repair.IsRepairing);
            // About 0.9 s of repair at 2 per second from 90 gives roughly 91.8, hence the window
            // from 91.5 to 92.
            Assert.InRange(health.HealthPoints, 91.5f, 92f);

            health.TakeDamage(10f, (GameObject)null);   // a new hit starts the delay again
            float hit = health.HealthPoints;
            Host.Run(4.9f);
            // Equality shows that no repair happened at all during these 4.9 s.
            Assert.Equal(hit, health.HealthPoints);

            var veteran = new GameObject("Veteran");   // its health starts before its level is known
            veteran.SetActive(false);
            // ShipHealth is added before BaseStat and Experiance, so it wakes first. It is still
            // expected to take the 120 maximum that 100 points give and to start full.
            var fresh = veteran.AddComponent<ShipHealth>();
            Play.Add<BaseStat>(veteran, "characterClass", ShipClass.Player);
            Play.Add<Experiance>(veteran, "experiencePoints", 100f);
            veteran.SetActive(true);
            Host.Step(0.02f);
            Assert.Equal(120f, fresh.MaxHealthPoints);
            Assert.Equal(120f, fresh.HealthPoints);
        }

        [Fact]
        public void AIShipTurnsAtItsRotationPowerAndFliesAtItsThrottle()
        {
            Play.World();
            var go = Ship(ShipClass.Fighter, 2, typeof(AIFighterShip));   // AIRotationPower 100 deg/s
            var ship = go.GetComponent<AIFighterShip>();
            // An acceleration of 15 and a top speed of 60 produce the speed figures checked below.
            Host.Set(ship, "accelleration", 15f);
            Host.Set(ship, "maxForwardSpeed", 60f);
            Host.Step(0.02f);

            // 25 steps of 0.02 s make 0.5 s. At 100 degrees per second the ship turns 50 degrees
            // toward +x, not the full 90.
            for (int i = 0; i < 25; i++)
            {
                // A requested factor of 3 still leaves ThrottlePosition at 1, so the throttle is
                // capped there.
                ship.SetTargetVelocity(Vector3.right, 3f);
                Host.Step(0.02f);
            }
            Assert.Equal(1f, ship.ThrottlePosition);
            Assert.Equal(50f, Quaternion.Angle(Quaternion.identity, go.transform.rotation), 1);
            Assert.Equal(7.5f, ship.ForwardSpeed, 3);   // 15/s for 0.5 s toward 60
            Assert.InRange(go.transform.position.magnitude, 1.85f, 1.95f);   // 1.95 m flown along a curve

            for (int i = 0; i < 25; i++)
            {
                ship.SetTargetVelocity(Vector3.right, 0.1f);   // target 6: slows down
                Host.Step(0.02f);
            }
            // Another 0.5 s allows 50 more degrees, enough for the remaining 40, so the heading
            // settles on +x.
            Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.right), go.transform.rotation) < 0.1f);
            // 6 is 0.1 of the top speed of 60, reached from 7.5 within 0.5 s.
            Assert.Equal(6f, ship.ForwardSpeed, 3);
            ship.SetTargetVelocity(Vector3.zero, 0.1f);   // no direction: keeps its heading
            Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.right), go.transform.rotation) < 0.1f);

            // CanSelect follows whether the component is enabled.
            ship.enabled = false;
            Assert.False(ship.CanSelect);
            ship.enabled = true;
            Assert.True(ship.CanSelect);
        }
    }
}
