using StellarRaider.Ships;

using UnityEngine;
using System;

namespace StellarRaider.Player
{
    /// <summary>
    /// Keeps track of the ship currently selected by the scanner and highlights its target indicator.
    /// </summary>
    public class ScannerSelection : MonoBehaviour
    {
        [SerializeField] private Color selectedTargetColor;

        private AIControllerBase controller = null;

        /// <summary>
        /// The currently selected ship, anchor or portal.
        /// </summary>
        public Ship SelectedShip { get; private set; }

        public AIControllerBase SelectedController { get { return controller; } }

        private ShipHealth health;

        public event Action<Ship> OnSelectionChange;

        public void ClearSelection()
        {
            clearSelection();
        }

        /// <summary>
        /// Clears the current selection.
        /// </summary>
        private void clearSelection(bool invokeChange = true)
        {
            // The override color has to be removed from the old ship's Target, or its indicator
            // stays highlighted after the selection moves on.
            if (SelectedShip != null)
            {
                // Need to make sure that the selected target indicator is shutoff when unselecting objects.
                if (SelectedShip.TryGetComponent<Target>(out Target component))
                {
                    component.ClearOverrideColor();
                }

                SelectedShip = null;
            }

            // Unsubscribing keeps a ship that is no longer selected from clearing the current
            // selection when its health drops to zero.
            if (health != null)
            {
                health.HealthChanged -= HealthChanged;
                health = null;
            }

            controller = null;

            if (invokeChange)
            {
                OnSelectionChange?.Invoke(null);
            }
        }

        public void Select(Ship ship)
        {
            if (ship == null)
            {
                Debug.LogWarning("Caller should have populated the ship parramater.");
                return;
            }

            // Listeners are not notified of the clear here, so switching between ships raises one
            // change event with the new ship, not a null first.
            clearSelection(false);

            SelectedShip = ship;

            if (SelectedShip.TryGetComponent(out Target component))
            {
                component.SetOverrideColor(selectedTargetColor);
            }

            if(ship.TryGetComponent(out health))
            {
                health.HealthChanged += HealthChanged;

                // Runs the health check right away, so picking a ship that is already dead clears
                // the selection at once and raises a change with null, and nothing more.
                HealthChanged(health.HealthPoints, health.MaxHealthPoints);
                if (SelectedShip == null) return;
            }

            // Searched in parents, so the controller may sit higher up the hierarchy than the
            // ship; it is null if none is found.
            controller = ship.GetComponentInParent<AIControllerBase>();

            OnSelectionChange?.Invoke(SelectedShip);
        }

        private void HealthChanged(float currentHealth, float maxHealth)
        {
            if(currentHealth <= 0f)
            {
                ClearSelection();
            }
        }

        private void Update()
        {
            // Check to see if the visibile state has changed.
            if (SelectedShip != null && SelectedShip.CanSelect == false)
            {
                clearSelection();
            }
        }
    }
}
