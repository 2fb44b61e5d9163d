// Stand-in for the Input System's device side (UnityEngine.InputSystem.InputSystem): the host, acting as the device,
// presses an action by name with a value; only enabled actions report.
namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        // Non-zero while released: started then performed; a changed non-zero value while pressed: performed;
        // 0 while pressed: canceled with value 0.
        public static void Press(string actionName, float value)
        {
            foreach (InputAction action in InputAction.Enabled.ToArray())
            {
                if (action.enabled && string.Equals(action.name, actionName, System.StringComparison.OrdinalIgnoreCase))
                    action.Press(value);
            }
        }
    }
}
