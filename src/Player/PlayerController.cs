/*
 * Turns player input into ship control. The input callbacks only store the latest axis and button
 * values, and Update passes them to the PlayerShip each frame while the ship is alive and the game
 * is not paused. The same frame casts from the screen centre to colour the crosshair, set the
 * weapon auto-aim point and remember the ship under it for selection. UpdateHail runs every frame
 * to work out whether the scanner's selected cargo ship can be hailed, and the comms actions open,
 * answer or close that hail.
 */
using StellarRaider.AI;
using StellarRaider.Input;
using StellarRaider.Management;
using StellarRaider.Ships;
using StellarRaider.Ships.AI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace StellarRaider.Player
{
    public class PlayerController : MonoBehaviour, Controls.IShipControlsActions
    {
        [SerializeField]
        private PlayerShip playerShip;
        public PlayerShip PlayerShip => playerShip;

        [SerializeField]
        private PlayerShipWeaponController playerShipWeaponController;
        public PlayerShipWeaponController PlayerWeapons => playerShipWeaponController;
        [SerializeField]
        private ScannerSelection scanner;

        /// <summary>
        /// Cached in Awake; ProcessCrossHair casts its ray from it.
        /// </summary>
        private Camera MainCamera;

        [SerializeField]
        private float HailRange = 1000;
        [Header("=== Cross Hair Settings ===")]
        [SerializeField]
        private Image crossHair;
        [SerializeField]
        private Color crossHairColorEmpty;
        [SerializeField]
        private Color crossHairColorNeutral;
        [SerializeField]
        private Color crossHairColorAggressive;
        [SerializeField]
        private LayerMask crossHairHitLayers;
        [SerializeField]
        private float crossHairRange = 800;


        /// <summary>
        /// Ship under the crosshair from the latest cast, or null; OnSelectInfront hands it to the
        /// scanner.
        /// </summary>
        private Ship shipInCrossHair;

        #region Input Variables
        private Controls controls;
        private float throttleChange;
        private float roll1D, pitch1D, yaw1D;
        private bool isBoosting, isFiringPrimaryWeapons;
        #endregion

        /// <summary>
        /// Position in SpawnManager's wave list for OnSelectNextWave. -1 means nothing has been
        /// cycled yet, so the next press selects wave 0.
        /// </summary>
        private int waveIndex = -1;

        private void Awake()
        {
            MainCamera = Camera.main;
        }

        /// <summary>
        /// A new Controls object is created each time the component is enabled, and OnDisable
        /// unhooks the callbacks again and disposes of it.
        /// </summary>
        private void OnEnable()
        {
            controls = new Controls();
            controls.ShipControls.AddCallbacks(this);
            controls.Enable();
        }

        private void OnDisable()
        {
            controls.Disable();
            controls.ShipControls.RemoveCallbacks(this);
            controls.Dispose();
        }

        private void Update()
        {
            if (playerShip.IsAlive() && GameManager.IsPaused == false)
            {
                ProcessInputs();
                ProcessCrossHair();
            }
            // Runs outside the guard, so an open hail still closes and CanHail still updates while
            // paused or after the ship dies.
            UpdateHail();
        }

        private void ProcessInputs()
        {
            if (isFiringPrimaryWeapons)
            {
                // Called on every frame the button is held, not once per press.
                playerShipWeaponController.PrimaryFire();
            }

            playerShip.SetPlayerInputs(throttleChange, roll1D, yaw1D, pitch1D, isBoosting);
        }

        private void ProcessCrossHair()
        {
            Ray ray = MainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

            // A box with half extents of 1 unit is swept from the centre of the view out to
            // crossHairRange, so ships slightly off the exact centre still register.
            if (Physics.BoxCast(ray.origin, Vector3.one, ray.direction, out RaycastHit hit, Quaternion.identity, crossHairRange, crossHairHitLayers))
            {
                Ship shipHit = hit.collider.gameObject.GetComponentInParent<Ship>();

                // The player's own ship is ignored. Any other ship colours the crosshair by team
                // and becomes both the auto-aim point and the selectable ship.
                if (shipHit != null && shipHit != playerShip)
                {
                    if (shipHit.Team != playerShip.Team) crossHair.color = crossHairColorAggressive;
                    else crossHair.color = crossHairColorNeutral;

                    PlayerWeapons.SetAutoAimTarget(hit.point);
                    shipInCrossHair = shipHit;
                    return;
                }
            }

            // Reached when the cast hits nothing, a non-ship or the player's own ship. It resets
            // the colour, the auto-aim and the remembered ship.
            crossHair.color = crossHairColorEmpty;

            PlayerWeapons.ClearAutoAimTarget();

            shipInCrossHair = null;
        }



        void Controls.IShipControlsActions.OnIncreaseThrottle(InputAction.CallbackContext context)
        {
            // Holds the latest axis value, which ProcessInputs applies every frame. Releasing the
            // input delivers 0, which stops the change.
            throttleChange = context.ReadValue<float>();
        }
        void Controls.IShipControlsActions.OnDecreaseThrottle(InputAction.CallbackContext context)
        {
            throttleChange = -context.ReadValue<float>();
        }
        public void OnSetThrottle(InputAction.CallbackContext context)
        {
            // Stores the negated value, the same sign as decreasing the throttle.
            throttleChange = -context.ReadValue<float>();
        }
        void Controls.IShipControlsActions.OnRoll(InputAction.CallbackContext context)
        {
            roll1D = context.ReadValue<float>();
        }
        void Controls.IShipControlsActions.OnPitch(InputAction.CallbackContext context)
        {
            pitch1D = context.ReadValue<float>();
        }
        void Controls.IShipControlsActions.OnYaw(InputAction.CallbackContext context)
        {
            yaw1D = context.ReadValue<float>();
        }
        void Controls.IShipControlsActions.OnBoost(InputAction.CallbackContext context)
        {
            // performed is true on press and false on the canceled callback, so the flag stays set
            // while the button is held.
            isBoosting = context.performed;
        }
        void Controls.IShipControlsActions.OnPrimaryFire(InputAction.CallbackContext context)
        {
            isFiringPrimaryWeapons = context.performed;
        }
        void Controls.IShipControlsActions.OnSelectInfront(InputAction.CallbackContext context)
        {
            if (GameManager.IsPaused) return;

            if (context.performed && shipInCrossHair != null)
            {
                scanner.Select(shipInCrossHair);
            }
        }

        public void OnSelectNextWave(InputAction.CallbackContext context)
        {
            if (!context.performed)
                return;
            
            if (GameManager.IsPaused) return;

            // Cycles through the spawner's waves. With 3 waves, presses select 0, 1 and 2; the
            // fourth press clears the selection and resets to -1, and the fifth selects wave 0
            // again. Indexes shift when SpawnManager prunes finished waves.
            waveIndex++;

            AI.Spawner.Wave wave = FindAnyObjectByType<AI.Spawner.SpawnManager>().GetWave(waveIndex);

            if (wave == null) { scanner.ClearSelection(); waveIndex = -1; return; }

            AICargoShip cargoShip = wave.GetComponentInChildren<AICargoShip>();

            // A wave without a cargo ship clears the selection but keeps the index, so the next
            // press moves on to the following wave.
            if (cargoShip == null) { scanner.ClearSelection(); return; }

            scanner.Select(cargoShip);
        }

        public void OnComms_Demand_All(InputAction.CallbackContext context)
        {
            if (!context.performed)
                return;

            if (GameManager.IsPaused) return;

            // A demand acts only on an open hail and closes it first, so each hail accepts one
            // answer.
            if (IsHailOpen)
            {
                IsHailOpen = false;
                Dialogue.DialogueManager.Instance.QueuePlayerDialogue(Dialogue.PlayerBarkMoment.Player_Demand_All_Cargo);
                Hailing_AICargoShip.Hail_DemandAll();
            }
        }
        public void OnComms_Demand_OneThird(InputAction.CallbackContext context)
        {
            if (!context.performed)
                return;

            if (GameManager.IsPaused) return;

            if (IsHailOpen)
            {
                IsHailOpen = false;
                Dialogue.DialogueManager.Instance.QueuePlayerDialogue(Dialogue.PlayerBarkMoment.Player_Demand_One_Third);
                Hailing_AICargoShip.Hail_DemandOneThird();
            }
        }
        public void OnComms_HailLeave(InputAction.CallbackContext context)
        {
            if (!context.performed)
                return;

            if (GameManager.IsPaused) return;

            if (IsHailOpen)
            {
                // The same action closes an open hail or opens a new one when hailing is possible.
                IsHailOpen = false;
                Dialogue.DialogueManager.Instance.QueuePlayerDialogue(Dialogue.PlayerBarkMoment.Player_Leave);
            }

            else if (CanHail && Hailing_AICargoShip != null)
            {
                IsHailOpen = true;
                // Clearing CanHail here lasts only until the next UpdateHail, which then keeps it
                // false while the hail stays open.
                CanHail = false;
                Dialogue.DialogueManager.Instance.QueueCaptainGreetings(Hailing_AICargoShip);
            }
        }

        public void OnStart(InputAction.CallbackContext context)
        {
            if(context.performed) GameManager.StartPressed();
        }

        public void OnSelect(InputAction.CallbackContext context)
        {
            if(context.performed) GameManager.SelectPressed();
        }

        #region Hailing
        public bool CanHail { get; private set; }

        public bool IsHailOpen { get; private set; }

        private AICargoController Hailing_AICargoShip;

        private void UpdateHail()
        {
            // Only a selected AICargoController can be hailed. Any other selection, or none,
            // clears the hail state.
            AICargoController aIController = scanner.SelectedController as AICargoController;

            if (aIController == null)
            {
                CanHail = false;
                Hailing_AICargoShip = null;

                if (IsHailOpen)
                {
                    IsHailOpen = false;
                }
            }

            else
            {
                // Selecting a different cargo ship closes a hail that was open with the previous
                // one.
                if (Hailing_AICargoShip != aIController)
                {
                    if (IsHailOpen) IsHailOpen = false;
                }

                Hailing_AICargoShip = aIController;

                float distance = Vector3.Distance(PlayerShip.transform.position, Hailing_AICargoShip.Ship.transform.position);

                // Hailing needs the ship within HailRange, no hail already open, and the cargo
                // ship's own CanBeHailed. For example, at 900 units with HailRange 1000 and
                // CanBeHailed true, CanHail is true.
                CanHail = distance < HailRange;

                if (CanHail && !IsHailOpen)
                {
                    CanHail = Hailing_AICargoShip.CanBeHailed;
                }

                else CanHail = false;
            }
        }
        #endregion
    }
}
