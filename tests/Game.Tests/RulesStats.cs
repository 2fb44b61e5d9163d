/*
 * Tests how stat values come out of the Progression asset and BaseStat: one-based level lookup,
 * levelling from experience, and the order in which modifiers apply. Each test starts a fresh
 * world with Play.World. Components go onto an inactive object so that BaseStat's Awake sees its
 * siblings. The level is known only after the first Host.Step.
 */
using System;
using System.Collections.Generic;
using StellarRaider.Ships.Stats;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesStats
    {
        [Fact]
        public void ProgressionLevelsAreOneBasedAndPastTheTableUseTheLastValue()
        {
            Play.World();
            var table = Resources.Load<Progression>("Progression");

            // Level 1 maps to the row's first entry. Levels 5 and 9 both give 180, so any level
            // past the row's end returns its last value.
            Assert.True(table.TryGetStatFor(ShipClass.Player, Stats.MaxHealth, 1, out float first));
            Assert.Equal(100f, first);
            Assert.Equal(180f, table.GetStatFor(ShipClass.Player, Stats.MaxHealth, 5));
            Assert.Equal(180f, table.GetStatFor(ShipClass.Player, Stats.MaxHealth, 9));
            Assert.Equal(8f, table.GetStatFor(ShipClass.Fighter, Stats.RepairDelay, 3));
            Assert.Equal(5, table.GetStatCountFor(ShipClass.Player, Stats.ExperianceToLevelUp));

            // Level 0 is below the one-based range: TryGetStatFor reports false, while GetStatFor
            // throws.
            Assert.False(table.TryGetStatFor(ShipClass.Player, Stats.MaxHealth, 0, out _));
            Assert.ThrowsAny<Exception>(() => table.GetStatFor(ShipClass.Player, Stats.MaxHealth, 0));
            Assert.False(table.TryGetStatFor(ShipClass.Player, Stats.AIRotationPower, 1, out _));   // not in the Player row
        }

        [Fact]
        public void ExperienceRaisesTheLevelAtEachThresholdUpToTheTableLength()
        {
            Play.World();
            var ship = new GameObject("Ship");
            ship.SetActive(false);   // BaseStat's Awake must find the Experiance
            var stat = Play.Add<BaseStat>(ship, "characterClass", ShipClass.Player);
            var xp = ship.AddComponent<Experiance>();
            ship.SetActive(true);
            Assert.Equal(7f, stat.TryGetStatFor(Stats.RepairDelay, 7f));   // level not known before Start: fallback
            Host.Step(0.02f);
            Assert.Equal(1, stat.Level);

            var changes = new List<(int, bool)>();
            stat.LevelChanged += (level, passive) => changes.Add((level, passive));
            var levels = new List<int>();
            foreach (var points in new[] { 99f, 1f, 149f, 1f, 749f, 1f, 5999f })   // totals 99, 100, 249, 250, 999, 1000, 6999
            {
                xp.GiveExperience(points);
                levels.Add(stat.Level);
            }
            Assert.Equal(new[] { 1, 2, 2, 3, 4, 5, 5 }, levels);   // the table's last threshold is never reached
            // Here each crossing raises the level by exactly one. The event fires once per new
            // level, always with false as its flag.
            Assert.Equal(new[] { (2, false), (3, false), (4, false), (5, false) }, changes);
            // At level 5 the max speed multiplier is 1.2.
            Assert.Equal(1.2f, stat.GetStatFor(Stats.MaxSpeedMultiplyer), 4);
        }

        [Fact]
        public void ModifiersAddBeforePercentages()
        {
            Play.World();
            var ship = new GameObject("Ship");
            var stat = Play.Add<BaseStat>(ship, "characterClass", ShipClass.Fighter, "startingLevel", 2);
            var modifier = Host.Nested(typeof(StatModifiers), "Modifier");
            // The ship carries two StatModifiers components, and the modifiers of both are
            // expected to combine.
            Play.Add<StatModifiers>(ship, "modifiers", new[]
            {
                Host.Make(modifier, "stat", Stats.MaxHealth, "additive", 20f, "percentage", 10f),
                Host.Make(modifier, "stat", Stats.MaxHealth, "additive", 5f),
                Host.Make(modifier, "stat", Stats.RepairRate, "additive", 100f, "percentage", 50f),
            });
            Play.Add<StatModifiers>(ship, "modifiers", new[] { Host.Make(modifier, "stat", Stats.MaxHealth, "percentage", 10f) });
            Host.Step(0.02f);

            // The additives 20 and 5 give 25, and the percentages 10 and 10 give 20 %, summed
            // across both components. The base of 50 plus 25 is then scaled: 75 × 1.2 = 90.
            Assert.Equal((50f + 25f) * 1.2f, stat.GetStatFor(Stats.MaxHealth), 3);
            // At level 3 the base is 60, so (60 + 25) × 1.2 = 102.
            Assert.Equal((60f + 25f) * 1.2f, stat.GetStatFor(Stats.MaxHealth, 3), 3);
            Assert.Equal(30f, stat.GetStatFor(Stats.ExperianceReward), 3);   // no modifier for it
        }
    }
}
