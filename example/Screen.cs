/*
 * Renders the game state as plain text for the command loop. A header gives the scene name, game
 * time and a paused mark when timeScale is zero. Next comes one line per visible text, slider or
 * image under the current UI root. Then come sightings of other ships and cargo drops ahead of the
 * main camera. Sightings are sorted nearest first, with ties ordered by their text, so equal
 * distances print in a stable order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using StellarRaider.Collectables;
using StellarRaider.Ships;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StellarRaider.Example
{
    /// <summary>
    /// The screen as text: the scene and time, every visible HUD text, bar and image in hierarchy
    /// order, then the ships and cargo drops in front of the camera, nearest first.
    /// </summary>
    public static class Screen
    {
        public static string Print()
        {
            var screen = new StringBuilder();
            screen.Append($"== {SceneManager.GetActiveScene().name} {Time.time:0.00} s");
            screen.AppendLine(Time.timeScale == 0f ? " (paused) ==" : " ==");

            var canvas = Scenes.Canvas;
            if (canvas != null)
            {
                foreach (var c in canvas.GetComponentsInChildren<MonoBehaviour>())
                {
                    // A component prints only if it is active and enabled and no CanvasGroup on it
                    // or above it has alpha 0. Components of any other kind print nothing.
                    if (!c.isActiveAndEnabled || Hidden(c.transform)) continue;
                    if (c is TMP_Text text) screen.AppendLine($"{c.name}: {OneLine(text.text)}");
                    else if (c is Slider slider) screen.AppendLine($"{c.name}: {slider.value:0.00}");
                    else if (c is Image image) screen.AppendLine($"{c.name}: {ColourName(image.color)}");
                }
            }

            var camera = Camera.main;
            // With no main camera, as in the menu, only the header and UI lines are printed.
            if (camera == null) return screen.ToString().TrimEnd();
            var own = camera.GetComponentInParent<Ship>();
            var seen = new List<(float distance, string line)>();
            foreach (var ship in Object.FindObjectsOfType<Ship>())
            {
                var collider = ship.GetComponentInChildren<SphereCollider>();
                // A ship is listed only with an enabled sphere collider in its active children.
                // Once a jump deactivates the model holding that collider, the ship drops off the
                // list.
                if (ship == own || collider == null || !collider.enabled) continue;
                var indicator = ship.GetComponentInChildren<Image>();
                string mark = indicator != null ? $", indicator {ColourName(indicator.color)}" : "";
                Sighting(camera, ship.transform, $"Ship {ship.ShipName}", mark, seen);
            }
            foreach (var drop in Object.FindObjectsOfType<CargoPickup>())
                Sighting(camera, drop.transform, "Cargo drop", "", seen);
            foreach (var ship in seen.OrderBy(s => s.distance).ThenBy(s => s.line, System.StringComparer.Ordinal))
                screen.AppendLine(ship.line);
            return screen.ToString().TrimEnd();
        }

        /// <summary>Distance and bearing (degrees right and up of the camera's forward) of a thing in front of the camera.</summary>
        private static void Sighting(Camera camera, Transform thing, string name, string mark, List<(float, string)> seen)
        {
            Vector3 offset = thing.position - camera.transform.position;
            Vector3 local = camera.transform.InverseTransformDirection(offset);
            // Things level with or behind the camera plane are left out.
            if (local.z <= 0f) return;
            // For example, a local offset of (10, 0, 10) gives 45.0 right, 0.0 up and a distance
            // of 14 m.
            float right = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            float up = Mathf.Atan2(local.y, Mathf.Sqrt(local.x * local.x + local.z * local.z)) * Mathf.Rad2Deg;
            seen.Add((offset.magnitude, $"{name}: {offset.magnitude:0} m, {right:0.0} right, {up:0.0} up{mark}"));
        }

        /// <summary>Under a CanvasGroup that is faded out.</summary>
        private static bool Hidden(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                // An alpha at or below zero on the object itself or on any ancestor hides it.
                if (group != null && group.alpha <= 0f) return true;
            }
            return false;
        }

        private static string OneLine(string text)
        {
            // Trailing newlines are dropped, carriage returns removed and inner newlines become "
            // | ", so "a\r\nb\n" prints "a | b".
            return (text ?? "").TrimEnd('\n', '\r').Replace("\r", "").Replace("\n", " | ");
        }

        private static readonly (string name, Color colour)[] colours =
        {
            ("white", Color.white), ("red", Color.red), ("green", Color.green), ("blue", Color.blue),
            ("yellow", Color.yellow), ("cyan", Color.cyan), ("magenta", Color.magenta), ("black", Color.black),
            ("gray", Color.gray), ("clear", Color.clear),
        };

        public static string ColourName(Color c)
        {
            // Every channel must match within Mathf.Approximately, so only near-exact named
            // colours get a name.
            foreach (var (name, colour) in colours)
                if (Mathf.Approximately(c.r, colour.r) && Mathf.Approximately(c.g, colour.g)
                    && Mathf.Approximately(c.b, colour.b) && Mathf.Approximately(c.a, colour.a))
                    return name;
            // Any other colour prints its channels to two decimals; for example, (1, 0.4, 0, 1)
            // prints as rgba(1.00, 0.40, 0.00, 1.00).
            return $"rgba({c.r:0.00}, {c.g:0.00}, {c.b:0.00}, {c.a:0.00})";
        }
    }
}
