// Stand-in for the Input System's InputAction and its CallbackContext (UnityEngine.InputSystem): a named action with
// started/performed/canceled callbacks, fed by the host through InputSystem.Press.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        // Every enabled action, in the order it was enabled; InputSystem.Press reports to these.
        internal static readonly List<InputAction> Enabled = new List<InputAction>();

        private float m_Value;

        public InputAction(string name = null)
        {
            this.name = name;
        }

        public string name { get; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public bool enabled => phase != InputActionPhase.Disabled;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled) return;
            phase = InputActionPhase.Waiting;
            Enabled.Add(this);
        }

        // As in the Input System, disabling an action that is in progress cancels it first.
        public void Disable()
        {
            if (!enabled) return;
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed) Report(InputActionPhase.Canceled, 0f);
            Enabled.Remove(this);
            phase = InputActionPhase.Disabled;
            m_Value = 0f;
        }

        // The device side: a new value for this action (see InputSystem.Press).
        internal void Press(float value)
        {
            bool inProgress = phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
            if (value != 0f && !inProgress)
            {
                Report(InputActionPhase.Started, value);
                if (enabled) Report(InputActionPhase.Performed, value);
            }
            else if (value != 0f && value != m_Value)
            {
                Report(InputActionPhase.Performed, value);
            }
            else if (value == 0f && inProgress)
            {
                Report(InputActionPhase.Canceled, 0f);
                if (enabled) phase = InputActionPhase.Waiting;
            }
        }

        private void Report(InputActionPhase newPhase, float value)
        {
            phase = newPhase;
            m_Value = value;
            Action<CallbackContext> callbacks =
                newPhase == InputActionPhase.Started ? started :
                newPhase == InputActionPhase.Performed ? performed : canceled;
            if (callbacks == null) return;
            var context = new CallbackContext(this, newPhase, value);
            // As in the Input System, an exception in one callback is logged and the others still run.
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try { callback(context); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static TValue Convert<TValue>(InputAction action, float value) where TValue : struct
        {
            if (typeof(TValue) == typeof(float)) return (TValue)(object)value;
            throw new InvalidOperationException(
                $"Cannot read value of type '{typeof(TValue).Name}' from action '{action?.name}' (its values are float)");
        }

        public struct CallbackContext
        {
            private readonly float m_Value;

            internal CallbackContext(InputAction action, InputActionPhase phase, float value)
            {
                this.action = action;
                this.phase = phase;
                m_Value = value;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool performed => phase == InputActionPhase.Performed;

            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(action, m_Value);
        }
    }
}
