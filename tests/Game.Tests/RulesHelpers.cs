/*
 * Checks two AI helpers: weighted random selection over string-valued items, and how ShipFormation
 * finds the leader that a newcomer joins. The first test seeds Unity's random generator so its
 * sampled counts repeat from run to run. The second builds a three-level leader chain with Play
 * and uses Host.Step so that a destroyed object is really removed.
 */
using System.Collections.Generic;
using System.Linq;
using StellarRaider.AI;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesHelpers
    {
        /// <summary>
        /// A bare weighted element. The tests reach Weight and Value only through the interface.
        /// </summary>
        private class Weighted : IWeightedElement<string>
        {
            public float Weight { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Builds one element per weight, labelled "a", "b", "c" and "d" in order, so at most four
        /// weights can be passed.
        /// </summary>
        private static IList<IWeightedElement<string>> Items(params float[] weights) =>
            weights.Select((w, i) => (IWeightedElement<string>)new Weighted { Weight = w, Value = "abcd"[i].ToString() }).ToList();

        [Fact]
        public void WeightedRandomFollowsTheWeightsAndPicksTheLastWhenAllAreZero()
        {
            Random.InitState(7);
            var zeros = Items(0f, 0f, 0f);
            // When every weight is zero, the expected pick is the last item, "c", on all 50 draws.
            Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal("c", WeightedRandom.GetRandomItem(zeros)));

            var items = Items(1f, 0f, 3f, 4f);
            // Weights 1, 0, 3 and 4 total 8, so 8000 draws should give about 1000, 0, 3000 and
            // 4000 of each item. Each window allows 150 either way.
            var counts = Enumerable.Range(0, 8000).Select(_ => WeightedRandom.GetRandomItem(items))
                .GroupBy(v => v).ToDictionary(g => g.Key, g => g.Count());
            Assert.False(counts.ContainsKey("b"));
            Assert.InRange(counts["a"], 850, 1150);    // 1/8
            Assert.InRange(counts["c"], 2750, 3250);   // 3/8
            Assert.InRange(counts["d"], 3750, 4250);   // 4/8
        }

        [Fact]
        public void JoinFormationGoesUpTheChainOfLeaders()
        {
            Play.World();
            var top = new GameObject("Top").AddComponent<ShipFormation>();
            var middle = Play.Add<ShipFormation>(new GameObject("Middle"), "SquadLeader", top);
            var last = Play.Add<ShipFormation>(new GameObject("Last"), "SquadLeader", middle);
            var newcomer = new GameObject("New").AddComponent<ShipFormation>();

            // Every member of the chain returns the topmost leader, whatever its depth.
            Assert.Same(top, last.JoinFormation(newcomer));
            Assert.Same(top, middle.JoinFormation(newcomer));
            Assert.Same(top, top.JoinFormation(newcomer));
            Assert.False(last.IsSquadLeader);

            Object.Destroy(top.gameObject);
            // One step lets Unity finish the deferred Destroy before leadership is checked again.
            Host.Step(0.02f);
            Assert.True(middle.IsSquadLeader);   // a destroyed leader leaves the next one on top
            Assert.Same(middle, last.JoinFormation(newcomer));
        }
    }
}
