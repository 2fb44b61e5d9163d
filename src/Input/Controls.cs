//------------------------------------------------------------------------------
// The class that the Input System's InputActionCodeGenerator makes from the game's
// Controls actions, in that generated form.
//------------------------------------------------------------------------------

using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace StellarRaider.Input
{
    public partial class @Controls : IDisposable
    {
        /// <summary>
        /// The action asset this wrapper owns. It is built once in the constructor and lives until
        /// Dispose destroys it, so every action field below points into this one object.
        /// </summary>
        public InputActionAsset asset { get; }
        /// <summary>
        /// Builds the asset and then looks up each action by name, so the asset must exist before
        /// any lookup. The actions start disabled, and nothing reaches the callbacks until Enable
        /// is called on this object or on the ShipControls map.
        /// </summary>
        public @Controls()
        {
            // The JSON declares a single map, ShipControls, with fifteen actions. Button actions
            // report presses. Value actions carry a reading such as an axis, which handlers read
            // from the callback context.
            asset = InputActionAsset.FromJson(@"{
    ""name"": ""Controls"",
    ""maps"": [
        {
            ""name"": ""ShipControls"",
            ""actions"": [
                {
                    ""name"": ""IncreaseThrottle"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""DecreaseThrottle"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""SetThrottle"",
                    ""type"": ""Value""
                },
                {
                    ""name"": ""Roll"",
                    ""type"": ""Value""
                },
                {
                    ""name"": ""Pitch"",
                    ""type"": ""Value""
                },
                {
                    ""name"": ""Yaw"",
                    ""type"": ""Value""
                },
                {
                    ""name"": ""Boost"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""PrimaryFire"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""SelectInfront"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""SelectNextWave"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""Comms_Demand_All"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""Comms_Demand_OneThird"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""Comms_HailLeave"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""Start"",
                    ""type"": ""Button""
                },
                {
                    ""name"": ""Select"",
                    ""type"": ""Button""
                }
            ]
        }
    ]
}");
            // ShipControls
            m_ShipControls = asset.FindActionMap("ShipControls", throwIfNotFound: true);
            // With throwIfNotFound set, a name that differs between the JSON and these lookups
            // throws at construction instead of leaving a null field that would fail later when a
            // callback is attached.
            m_ShipControls_IncreaseThrottle = m_ShipControls.FindAction("IncreaseThrottle", throwIfNotFound: true);
            m_ShipControls_DecreaseThrottle = m_ShipControls.FindAction("DecreaseThrottle", throwIfNotFound: true);
            m_ShipControls_SetThrottle = m_ShipControls.FindAction("SetThrottle", throwIfNotFound: true);
            m_ShipControls_Roll = m_ShipControls.FindAction("Roll", throwIfNotFound: true);
            m_ShipControls_Pitch = m_ShipControls.FindAction("Pitch", throwIfNotFound: true);
            m_ShipControls_Yaw = m_ShipControls.FindAction("Yaw", throwIfNotFound: true);
            m_ShipControls_Boost = m_ShipControls.FindAction("Boost", throwIfNotFound: true);
            m_ShipControls_PrimaryFire = m_ShipControls.FindAction("PrimaryFire", throwIfNotFound: true);
            m_ShipControls_SelectInfront = m_ShipControls.FindAction("SelectInfront", throwIfNotFound: true);
            m_ShipControls_SelectNextWave = m_ShipControls.FindAction("SelectNextWave", throwIfNotFound: true);
            m_ShipControls_Comms_Demand_All = m_ShipControls.FindAction("Comms_Demand_All", throwIfNotFound: true);
            m_ShipControls_Comms_Demand_OneThird = m_ShipControls.FindAction("Comms_Demand_OneThird", throwIfNotFound: true);
            m_ShipControls_Comms_HailLeave = m_ShipControls.FindAction("Comms_HailLeave", throwIfNotFound: true);
            m_ShipControls_Start = m_ShipControls.FindAction("Start", throwIfNotFound: true);
            m_ShipControls_Select = m_ShipControls.FindAction("Select", throwIfNotFound: true);
        }

        /// <summary>
        /// Destroying the asset leaves the action fields and any ShipControlsActions pointing at a
        /// destroyed asset, so the wrapper should not be enabled or used again afterwards. Unity's
        /// Destroy takes effect at the end of the current frame, not at once.
        /// </summary>
        public void Dispose()
        {
            UnityEngine.Object.Destroy(asset);
        }

        /// <summary>
        /// Enables every map in the asset. There is only ShipControls, so this matches
        /// ShipControls.Enable.
        /// </summary>
        public void Enable()
        {
            asset.Enable();
        }

        /// <summary>
        /// Disabling an action that is in progress cancels it, so handlers can receive a canceled
        /// callback here. Handlers that track held buttons rely on that to reset their state.
        /// </summary>
        public void Disable()
        {
            asset.Disable();
        }

        // ShipControls
        private readonly InputActionMap m_ShipControls;
        /// <summary>
        /// The receivers registered through AddCallbacks. The list lives on the wrapper, not in the
        /// struct, so every copy of ShipControlsActions sees the same registrations, and duplicates
        /// are refused.
        /// </summary>
        private List<IShipControlsActions> m_ShipControlsActionsCallbackInterfaces = new List<IShipControlsActions>();
        /// <summary>
        /// Readonly and set only in the constructor. The struct accessors below return these same
        /// action objects on every call, so subscriptions made through one accessor persist.
        /// </summary>
        private readonly InputAction m_ShipControls_IncreaseThrottle;
        private readonly InputAction m_ShipControls_DecreaseThrottle;
        private readonly InputAction m_ShipControls_SetThrottle;
        private readonly InputAction m_ShipControls_Roll;
        private readonly InputAction m_ShipControls_Pitch;
        private readonly InputAction m_ShipControls_Yaw;
        private readonly InputAction m_ShipControls_Boost;
        private readonly InputAction m_ShipControls_PrimaryFire;
        private readonly InputAction m_ShipControls_SelectInfront;
        private readonly InputAction m_ShipControls_SelectNextWave;
        private readonly InputAction m_ShipControls_Comms_Demand_All;
        private readonly InputAction m_ShipControls_Comms_Demand_OneThird;
        private readonly InputAction m_ShipControls_Comms_HailLeave;
        private readonly InputAction m_ShipControls_Start;
        private readonly InputAction m_ShipControls_Select;
        /// <summary>
        /// A small view over the wrapper. It holds only the wrapper reference, so creating or
        /// copying it is cheap, and all its state changes happen on the wrapper.
        /// </summary>
        public struct ShipControlsActions
        {
            private @Controls m_Wrapper;
            public ShipControlsActions(@Controls wrapper) { m_Wrapper = wrapper; }
            public InputAction @IncreaseThrottle => m_Wrapper.m_ShipControls_IncreaseThrottle;
            public InputAction @DecreaseThrottle => m_Wrapper.m_ShipControls_DecreaseThrottle;
            public InputAction @SetThrottle => m_Wrapper.m_ShipControls_SetThrottle;
            public InputAction @Roll => m_Wrapper.m_ShipControls_Roll;
            public InputAction @Pitch => m_Wrapper.m_ShipControls_Pitch;
            public InputAction @Yaw => m_Wrapper.m_ShipControls_Yaw;
            public InputAction @Boost => m_Wrapper.m_ShipControls_Boost;
            public InputAction @PrimaryFire => m_Wrapper.m_ShipControls_PrimaryFire;
            public InputAction @SelectInfront => m_Wrapper.m_ShipControls_SelectInfront;
            public InputAction @SelectNextWave => m_Wrapper.m_ShipControls_SelectNextWave;
            public InputAction @Comms_Demand_All => m_Wrapper.m_ShipControls_Comms_Demand_All;
            public InputAction @Comms_Demand_OneThird => m_Wrapper.m_ShipControls_Comms_Demand_OneThird;
            public InputAction @Comms_HailLeave => m_Wrapper.m_ShipControls_Comms_HailLeave;
            public InputAction @Start => m_Wrapper.m_ShipControls_Start;
            public InputAction @Select => m_Wrapper.m_ShipControls_Select;
            /// <summary>
            /// Enable, Disable and enabled below act on this map only, not on the whole asset.
            /// </summary>
            public InputActionMap Get() { return m_Wrapper.m_ShipControls; }
            public void Enable() { Get().Enable(); }
            public void Disable() { Get().Disable(); }
            public bool enabled => Get().enabled;
            /// <summary>
            /// Lets the view be passed wherever an InputActionMap is expected, for example to
            /// rebinding or map-switching code.
            /// </summary>
            public static implicit operator InputActionMap(ShipControlsActions set) { return set.Get(); }
            /// <summary>
            /// A null or already-registered receiver is ignored, so calling this twice does not
            /// double the callbacks. Each handler is attached to started, performed and canceled,
            /// so it gets all three phases and must check context.phase or context.performed
            /// itself. With the default interaction, a button press gives started and performed
            /// together, and the release gives canceled.
            /// </summary>
            public void AddCallbacks(IShipControlsActions instance)
            {
                if (instance == null || m_Wrapper.m_ShipControlsActionsCallbackInterfaces.Contains(instance)) return;
                m_Wrapper.m_ShipControlsActionsCallbackInterfaces.Add(instance);
                @IncreaseThrottle.started += instance.OnIncreaseThrottle;
                @IncreaseThrottle.performed += instance.OnIncreaseThrottle;
                @IncreaseThrottle.canceled += instance.OnIncreaseThrottle;
                @DecreaseThrottle.started += instance.OnDecreaseThrottle;
                @DecreaseThrottle.performed += instance.OnDecreaseThrottle;
                @DecreaseThrottle.canceled += instance.OnDecreaseThrottle;
                @SetThrottle.started += instance.OnSetThrottle;
                @SetThrottle.performed += instance.OnSetThrottle;
                @SetThrottle.canceled += instance.OnSetThrottle;
                @Roll.started += instance.OnRoll;
                @Roll.performed += instance.OnRoll;
                @Roll.canceled += instance.OnRoll;
                @Pitch.started += instance.OnPitch;
                @Pitch.performed += instance.OnPitch;
                @Pitch.canceled += instance.OnPitch;
                @Yaw.started += instance.OnYaw;
                @Yaw.performed += instance.OnYaw;
                @Yaw.canceled += instance.OnYaw;
                @Boost.started += instance.OnBoost;
                @Boost.performed += instance.OnBoost;
                @Boost.canceled += instance.OnBoost;
                @PrimaryFire.started += instance.OnPrimaryFire;
                @PrimaryFire.performed += instance.OnPrimaryFire;
                @PrimaryFire.canceled += instance.OnPrimaryFire;
                @SelectInfront.started += instance.OnSelectInfront;
                @SelectInfront.performed += instance.OnSelectInfront;
                @SelectInfront.canceled += instance.OnSelectInfront;
                @SelectNextWave.started += instance.OnSelectNextWave;
                @SelectNextWave.performed += instance.OnSelectNextWave;
                @SelectNextWave.canceled += instance.OnSelectNextWave;
                @Comms_Demand_All.started += instance.OnComms_Demand_All;
                @Comms_Demand_All.performed += instance.OnComms_Demand_All;
                @Comms_Demand_All.canceled += instance.OnComms_Demand_All;
                @Comms_Demand_OneThird.started += instance.OnComms_Demand_OneThird;
                @Comms_Demand_OneThird.performed += instance.OnComms_Demand_OneThird;
                @Comms_Demand_OneThird.canceled += instance.OnComms_Demand_OneThird;
                @Comms_HailLeave.started += instance.OnComms_HailLeave;
                @Comms_HailLeave.performed += instance.OnComms_HailLeave;
                @Comms_HailLeave.canceled += instance.OnComms_HailLeave;
                @Start.started += instance.OnStart;
                @Start.performed += instance.OnStart;
                @Start.canceled += instance.OnStart;
                @Select.started += instance.OnSelect;
                @Select.performed += instance.OnSelect;
                @Select.canceled += instance.OnSelect;
            }

            /// <summary>
            /// Detaches one receiver from all three phases of every action. It is private so that
            /// it is reached only through RemoveCallbacks, after the receiver has left the list.
            /// </summary>
            private void UnregisterCallbacks(IShipControlsActions instance)
            {
                @IncreaseThrottle.started -= instance.OnIncreaseThrottle;
                @IncreaseThrottle.performed -= instance.OnIncreaseThrottle;
                @IncreaseThrottle.canceled -= instance.OnIncreaseThrottle;
                @DecreaseThrottle.started -= instance.OnDecreaseThrottle;
                @DecreaseThrottle.performed -= instance.OnDecreaseThrottle;
                @DecreaseThrottle.canceled -= instance.OnDecreaseThrottle;
                @SetThrottle.started -= instance.OnSetThrottle;
                @SetThrottle.performed -= instance.OnSetThrottle;
                @SetThrottle.canceled -= instance.OnSetThrottle;
                @Roll.started -= instance.OnRoll;
                @Roll.performed -= instance.OnRoll;
                @Roll.canceled -= instance.OnRoll;
                @Pitch.started -= instance.OnPitch;
                @Pitch.performed -= instance.OnPitch;
                @Pitch.canceled -= instance.OnPitch;
                @Yaw.started -= instance.OnYaw;
                @Yaw.performed -= instance.OnYaw;
                @Yaw.canceled -= instance.OnYaw;
                @Boost.started -= instance.OnBoost;
                @Boost.performed -= instance.OnBoost;
                @Boost.canceled -= instance.OnBoost;
                @PrimaryFire.started -= instance.OnPrimaryFire;
                @PrimaryFire.performed -= instance.OnPrimaryFire;
                @PrimaryFire.canceled -= instance.OnPrimaryFire;
                @SelectInfront.started -= instance.OnSelectInfront;
                @SelectInfront.performed -= instance.OnSelectInfront;
                @SelectInfront.canceled -= instance.OnSelectInfront;
                @SelectNextWave.started -= instance.OnSelectNextWave;
                @SelectNextWave.performed -= instance.OnSelectNextWave;
                @SelectNextWave.canceled -= instance.OnSelectNextWave;
                @Comms_Demand_All.started -= instance.OnComms_Demand_All;
                @Comms_Demand_All.performed -= instance.OnComms_Demand_All;
                @Comms_Demand_All.canceled -= instance.OnComms_Demand_All;
                @Comms_Demand_OneThird.started -= instance.OnComms_Demand_OneThird;
                @Comms_Demand_OneThird.performed -= instance.OnComms_Demand_OneThird;
                @Comms_Demand_OneThird.canceled -= instance.OnComms_Demand_OneThird;
                @Comms_HailLeave.started -= instance.OnComms_HailLeave;
                @Comms_HailLeave.performed -= instance.OnComms_HailLeave;
                @Comms_HailLeave.canceled -= instance.OnComms_HailLeave;
                @Start.started -= instance.OnStart;
                @Start.performed -= instance.OnStart;
                @Start.canceled -= instance.OnStart;
                @Select.started -= instance.OnSelect;
                @Select.performed -= instance.OnSelect;
                @Select.canceled -= instance.OnSelect;
            }

            /// <summary>
            /// List.Remove returns false for a receiver that was never added, including null, so
            /// only registered receivers are detached. Removing one twice does nothing the second
            /// time.
            /// </summary>
            public void RemoveCallbacks(IShipControlsActions instance)
            {
                if (m_Wrapper.m_ShipControlsActionsCallbackInterfaces.Remove(instance))
                    UnregisterCallbacks(instance);
            }
        }
        /// <summary>
        /// Each read returns a new struct over this wrapper. Storing it or reading the property
        /// again gives the same actions and the same callback list.
        /// </summary>
        public ShipControlsActions @ShipControls => new ShipControlsActions(this);
        /// <summary>
        /// One method for each action. A class that implements this and is passed to AddCallbacks
        /// receives every phase of every action in ShipControls.
        /// </summary>
        public interface IShipControlsActions
        {
            void OnIncreaseThrottle(InputAction.CallbackContext context);
            void OnDecreaseThrottle(InputAction.CallbackContext context);
            /// <summary>
            /// SetThrottle is a Value action. When its control returns to rest the action is
            /// canceled, and context.ReadValue then gives the default value, zero for an axis.
            /// </summary>
            void OnSetThrottle(InputAction.CallbackContext context);
            /// <summary>
            /// Roll, Pitch and Yaw are Value actions like SetThrottle, so a handler that keeps the
            /// last reading should also take the canceled phase, or the ship keeps turning after
            /// the stick is released.
            /// </summary>
            void OnRoll(InputAction.CallbackContext context);
            void OnPitch(InputAction.CallbackContext context);
            void OnYaw(InputAction.CallbackContext context);
            /// <summary>
            /// Boost is a Button. Started or performed marks the press and canceled marks the
            /// release, which is how a handler can tell that the button is being held.
            /// </summary>
            void OnBoost(InputAction.CallbackContext context);
            /// <summary>
            /// PrimaryFire follows the same press and release phases as Boost, so continuous fire
            /// can run from the press until the canceled callback.
            /// </summary>
            void OnPrimaryFire(InputAction.CallbackContext context);
            void OnSelectInfront(InputAction.CallbackContext context);
            void OnSelectNextWave(InputAction.CallbackContext context);
            /// <summary>
            /// The comms actions are Buttons that are handled per press. A handler that acts on
            /// every callback would act up to three times per press, so it should filter on
            /// context.performed.
            /// </summary>
            void OnComms_Demand_All(InputAction.CallbackContext context);
            void OnComms_Demand_OneThird(InputAction.CallbackContext context);
            void OnComms_HailLeave(InputAction.CallbackContext context);
            /// <summary>
            /// Start and Select are Buttons too. A handler that toggles state on each call must
            /// filter on context.performed, or one press toggles more than once.
            /// </summary>
            void OnStart(InputAction.CallbackContext context);
            void OnSelect(InputAction.CallbackContext context);
        }
    }
}
