// Stand-in for the Input System's InputActionAsset and InputActionMap (UnityEngine.InputSystem): action maps read
// from the .inputactions JSON (maps, actions; bindings are ignored, the host presses actions by name).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        public static InputActionAsset FromJson(string json)
        {
            JObject root = JObject.Parse(json);
            var asset = CreateInstance<InputActionAsset>();
            asset.name = (string)root["name"] ?? "";
            foreach (JToken map in root["maps"] ?? new JArray())
            {
                var actions = (map["actions"] ?? new JArray())
                    .Select(a => new InputAction((string)a["name"]));
                asset.m_Maps.Add(new InputActionMap((string)map["name"], actions));
            }
            return asset;
        }

        /// <summary>
        /// Only map names match here, case-insensitively; the Input System's FindActionMap also
        /// accepts a map's id.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap map = m_Maps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{name}'", nameof(nameOrId));
            return map;
        }

        public void Enable() { foreach (InputActionMap map in m_Maps) map.Enable(); }

        public void Disable() { foreach (InputActionMap map in m_Maps) map.Disable(); }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> m_Actions;

        internal InputActionMap(string name, IEnumerable<InputAction> actions)
        {
            this.name = name;
            m_Actions = actions.ToList();
        }

        public string name { get; }
        public bool enabled => m_Actions.Any(a => a.enabled);

        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false)
        {
            // As with maps, only action names match here; the Input System's FindAction also takes
            // an action's id.
            InputAction action = m_Actions.FirstOrDefault(a => string.Equals(a.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
                throw new ArgumentException($"No action '{nameOrId}' in map '{name}'", nameof(nameOrId));
            return action;
        }

        public void Enable() { foreach (InputAction action in m_Actions) action.Enable(); }

        public void Disable() { foreach (InputAction action in m_Actions) action.Disable(); }
    }
}
