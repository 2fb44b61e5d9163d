/*
 * Checks the cargo hold rules, first on a ship built by hand in an empty world and then in the
 * loaded space scene with time advanced by Host.Run. It covers refused negative results and how
 * DropCargo splits a share of the hold into one spawned drop per cargo type at the drop point. It
 * also covers the need for a drop point, pickup by range and only while alive, and a CargoUI that
 * follows nothing once disabled.
 */
using System.Linq;
using StellarRaider.Example;
using StellarRaider.Management;
using StellarRaider.Ships;
using TMPro;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesCargo
    {
        /// <summary>
        /// Spawns a loose drop from the same prefab the hold drops, holding one cargo type, so
        /// pickup can be tested without a ship dropping it.
        /// </summary>
        private static GameObject Drop(Vector3 at, CargoType type, int qty)
        {
            var drop = Object.Instantiate(Resources.Load<GameObject>("Prefabs/CargoDrop"));
            drop.transform.position = at;
            drop.GetComponent<CargoInventory>().SetCargoQty(type, qty);
            return drop;
        }

        [Fact]
        public void NegativeResultsAreRefusedAndDropsRoundUpOnePerCargoType()
        {
            Play.World();
            var ship = new GameObject("Hauler");
            var point = new GameObject("DropPoint");
            point.transform.SetParent(ship.transform, false);
            point.transform.localPosition = new Vector3(0f, 0f, -40f);
            var hold = Play.Add<CargoInventory>(ship, "cargoDropPoint", point.transform,
                "cargoDropPrefab", Resources.Load<GameObject>("Prefabs/CargoDrop"));
            int changes = 0;
            hold.OnChange = () => changes++;
            hold.AddCargo(CargoType.Water, 3);
            hold.AddCargo(CargoType.Food, 10);
            hold.AddCargo(CargoType.Medicine, 1);
            // This would leave water at -1, so it is refused and OnChange is not raised; only the
            // three earlier adds count.
            hold.AddCargo(CargoType.Water, -4);
            Assert.Equal(3, hold.water);
            Assert.Equal(3, changes);

            // Each type drops its share rounded up: water 3×0.25=0.75→1, food 10×0.25=2.5→3,
            // medicine 1×0.25=0.25→1. That leaves 2, 7 and 0, with one drop per type.
            hold.DropCargo(0.25f);
            var drops = Object.FindObjectsOfType<CargoInventory>().Where(c => c != hold).ToList();
            Assert.Equal(new[] { 2, 7, 0 }, new[] { hold.water, hold.food, hold.medicine });
            Assert.Equal(3, drops.Count);
            Assert.All(drops, d => Assert.True(d.transform.position == new Vector3(0f, 0f, -40f)));
            Assert.Equal(new[] { 1, 1, 3 }, drops.Select(d => d.GetTotalCargoQty()).OrderBy(q => q));
            Assert.Equal(new[] { 1, 3, 1 }, new[] { drops.Sum(d => d.water), drops.Sum(d => d.food), drops.Sum(d => d.medicine) });

            hold.DropCargo(1.5f);   // clamped to everything
            Assert.Equal(0, hold.GetTotalCargoQty());
            // The clamped drop takes the remaining 2 water and 7 food; medicine is already empty
            // and spawns nothing, so two drops join the earlier three.
            Assert.Equal(5, Object.FindObjectsOfType<CargoInventory>().Length - 1);

            // Without a drop point, the drop is refused and logged, and the hold keeps its
            // credits.
            Host.Set(hold, "cargoDropPoint", null);
            hold.AddCargo(CargoType.Credits, 4);
            hold.DropCargo(1f);
            Assert.Equal(4, hold.credits);
            Assert.Contains("Error: Must have a drop point set", Play.Log);
        }

        [Fact]
        public void PlayerInRangeCollectsADropAndOutOfRangeNothingHappens()
        {
            Play.Scene("SpaceEnvironment");
            var player = GameManager.GetPlayerShip();
            var hold = player.GetComponent<CargoInventory>();
            // The two drops sit 24 and 26 units away, so the pickup range lies between those
            // distances.
            var near = Drop(player.transform.position + new Vector3(0f, 24f, 0f), CargoType.Food, 4);
            var far = Drop(player.transform.position + new Vector3(0f, -26f, 0f), CargoType.Water, 2);
            Host.Run(0.1f);

            Assert.Equal(4, hold.food);
            Assert.Equal(0, hold.water);
            Assert.True(near == null);
            Assert.True(far != null);
            Assert.StartsWith("Player: ", Scenes.Find("SubtitleLine").GetComponent<TMP_Text>().text);

            player.Health.TakeDamage(1000f, (GameObject)null);
            far.transform.position = player.transform.position;
            Host.Run(0.1f);
            Assert.True(far != null);   // the dead collect nothing
            Assert.Equal(0, hold.water);

            var credits = Scenes.Find("PlayerCargoCredits").GetComponent<TMP_Text>();
            // The CargoUI above the credits text is toggled to show that a hold set while disabled
            // is still not followed after disabling again.
            var display = credits.GetComponentInParent<UI.CargoUI>();
            display.enabled = false;
            display.SetInvetoryToMonitor(hold);   // set while disabled
            display.enabled = true;
            display.enabled = false;
            string shown = credits.text;
            hold.AddCargo(CargoType.Credits, 5);
            Assert.Equal(shown, credits.text);   // a disabled display follows nothing
        }
    }
}
