/*
 * Shows details of the ship picked by ScannerSelection: its name, health, speed, distance from the
 * player ship and its wave's remaining time. It also points a CargoUI at that ship's cargo. Each
 * selection change unhooks the previous ship's ShipHealth and hooks the new one so the health
 * slider stays live, and a null selection clears the panel back to its scanning state. Update
 * refreshes speed, distance and the timer every frame.
 */
using TMPro;
using StellarRaider.Ships;
using UnityEngine;
using UnityEngine.UI;
using StellarRaider.Player;

namespace StellarRaider.UI {
    public class ScannerUI : MonoBehaviour {
        [SerializeField]
        private ScannerSelection scannerSelection;
        [SerializeField]
        private PlayerShip playerShip;
        [SerializeField]
        private CargoUI cargoUI;
        Ship ship;
        ShipHealth health;

        [Header("=== UI Components ===")]
        [SerializeField]
        RectTransform box;
        [SerializeField]
        GameObject detailPanel;
        [SerializeField]
        TMP_Text nameField;
        [SerializeField]
        TMP_Text jumpTimerField;
        [SerializeField]
        TMP_Text speedField;
        [SerializeField]
        TMP_Text distanceField;
        [SerializeField]
        Slider healthSlider;

        private void OnEnable() {
            scannerSelection.OnSelectionChange += OnSelectionChange;
        }
        private void OnDisable() {
            scannerSelection.OnSelectionChange -= OnSelectionChange;
        }

        void OnSelectionChange(Ship ship) {
            if (ship == null) {
                clearScanner();
                return;
            }

            if (health != null) {
                health.HealthChanged -= HealthChanged;
                health = null;
            }

            this.ship = ship;

            nameField.text = ship.ShipName;
            speedField.text = $"{ship.ForwardSpeed:0} m/s";

            // TryGetComponent leaves health null for a ship without ShipHealth, so no handler is
            // hooked and later unhooking is skipped.
            if (ship.TryGetComponent<ShipHealth>(out health)) {
                health.HealthChanged += HealthChanged;
                HealthChanged(health.HealthPoints, health.MaxHealthPoints);
            }

            detailPanel.SetActive(true);
            // The inventory is searched from the ship upwards; if none is found, CargoUI gets null
            // and shows dashes.
            cargoUI?.SetInvetoryToMonitor(ship.GetComponentInParent<CargoInventory>());
        }

        private void HealthChanged(float currentHealth, float maxHealth) {
            // A zero maximum shows an empty bar instead of dividing by zero.
            if( maxHealth == 0 ) {
                healthSlider.value = 0;
                return;
            }
            healthSlider.value = currentHealth / maxHealth;
        }

        private void Start() {
            clearScanner();
        }

        private void Update() {
            if(ship != null) {
                var d = Vector3.Distance(ship.transform.position, playerShip.transform.position);

                speedField.text = $"Speed: {ship.ForwardSpeed:0} m/s";
                distanceField.text = $"Distance: {d:0} m";
                // Falls back to an empty string when no controller is selected or it has no
                // remaining-time text.
                jumpTimerField.text = scannerSelection.SelectedController?.Wave.ReminaingTime ?? "";
            }    
        }

        void clearScanner() {
            detailPanel.SetActive(false);
            ship = null;
            if (health != null) {
                health.HealthChanged -= HealthChanged;
                health = null;
            }
            healthSlider.value = 0;
            nameField.text = "Scanning ...";
            distanceField.text = "";
            speedField.text = "";
        }
    }
}
