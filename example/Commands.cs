/*
 * Turns one input line of exactly two words into one action on the running game, then returns the
 * printed screen. A click finds an active, reachable button under the current UI root and invokes
 * its onClick. A wait runs the host for the given seconds. Any other first word is pressed as an
 * input action with the parsed value, followed by one frame step.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace StellarRaider.Example
{
    /// <summary>
    /// One line of input, as the player's device and mouse: press an action, click a button, or wait.
    /// </summary>
    public static class Commands
    {
        public const string Usage = "Commands: <Action> <value> (e.g. IncreaseThrottle 1, Yaw -1, PrimaryFire 0), click <button>, wait <seconds>";

        public static string Execute(string line)
        {
            var words = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Anything but two words, such as an empty line or "wait" alone, returns the usage
            // text instead of acting.
            if (words.Length != 2) return Usage;

            if (words[0].Equals("click", StringComparison.OrdinalIgnoreCase))
            {
                var button = FindButton(words[1]);
                if (button == null) return $"No button named {words[1]} can be clicked. {Usage}";
                button.onClick.Invoke();
                Host.Step(Scenes.FrameStep);
                return Screen.Print();
            }

            // The value is parsed with the invariant culture, so "0.5" reads the same on every
            // locale; a non-number returns usage.
            if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return Usage;

            if (words[0].Equals("wait", StringComparison.OrdinalIgnoreCase)) Host.Run(value, Scenes.FrameStep);
            else
            {
                UnityEngine.InputSystem.InputSystem.Press(words[0], value);
                Host.Step(Scenes.FrameStep);
            }
            return Screen.Print();
        }

        /// <summary>The active button with that name that a click reaches (not under a locked CanvasGroup).</summary>
        public static Button FindButton(string name)
        {
            if (Scenes.Canvas == null) return null;
            foreach (var button in Scenes.Canvas.GetComponentsInChildren<Button>())
                if (button.name == name && button.isActiveAndEnabled && Reachable(button.transform))
                    return button;
            return null;
        }

        private static bool Reachable(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                // A CanvasGroup anywhere up the parent chain that is non-interactable or lets
                // raycasts through makes the button unreachable, as on the death screen.
                if (group != null && (!group.interactable || !group.blocksRaycasts)) return false;
            }
            return true;
        }
    }
}
