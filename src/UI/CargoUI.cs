/*
 * Shows the six cargo counts of one CargoInventory in text fields, and stays live by listening to
 * the inventory's OnChange event while enabled. Enabling resets the fields to dashes and then, if
 * an inventory is set, subscribes and fills in the counts. Disabling unsubscribes.
 * SetInvetoryToMonitor swaps inventories, and passing null leaves the dashes showing.
 */
using TMPro;
using UnityEngine;

namespace StellarRaider.UI {
    public class CargoUI : MonoBehaviour {
        [SerializeField]
        private Ships.CargoInventory inventory;

        [Header("--- Cargo Components ---")]
        [SerializeField]
        private TMP_Text Water;
        [SerializeField]
        private TMP_Text Food;
        [SerializeField]
        private TMP_Text Medicine;
        [SerializeField]
        private TMP_Text Technology;
        [SerializeField]
        private TMP_Text Weapons;
        [SerializeField]
        private TMP_Text Credits;

        /// <summary>
        /// Unhooks the previous inventory first so the display follows one inventory at a time,
        /// then, if enabled, refreshes through OnEnable.
        /// </summary>
        public void SetInvetoryToMonitor(Ships.CargoInventory cargoInventory) {
            if (inventory != null) {
                inventory.OnChange -= OnCargoChanged;
            }
            inventory = cargoInventory;
            // A disabled display hooks up when it is enabled.
            if (isActiveAndEnabled) {
                OnEnable();
            }
        }

        /// <summary>
        /// Also called directly from SetInvetoryToMonitor, which has already unhooked the previous
        /// inventory, so the new one is subscribed once.
        /// </summary>
        void OnEnable() {
            clearDisplay();
            if (inventory != null) {
                inventory.OnChange += OnCargoChanged;
                OnCargoChanged();
            }
        }

        /// <summary>
        /// The tabs after each label line the values up in one column.
        /// </summary>
        private void setDisplay() {
            Water.text = $"Water:   \t {inventory.water} ";
            Food.text = $"Food:    \t {inventory.food}";
            Medicine.text = $"Medicine:\t {inventory.medicine}";
            Technology.text = $"Tech:    \t {inventory.technology}";
            Weapons.text = $"Weapons: \t {inventory.weapons}";
            Credits.text = $"Credits: \t {inventory.credits}";
        }

        /// <summary>
        /// Unhooking here keeps inventory changes from updating a disabled display.
        /// </summary>
        void OnDisable() {
            if (inventory != null) {
                inventory.OnChange -= OnCargoChanged;
            }
        }

        void OnCargoChanged() {
            if (inventory != null) {
                setDisplay();
            }
        }
        /// <summary>
        /// Dashes mark that no inventory is being shown.
        /// </summary>
        void clearDisplay() {
            Water.text = $"Water:   \t - ";
            Food.text = $"Food:    \t - ";
            Medicine.text = $"Medicine:\t - ";
            Technology.text = $"Tech:    \t - ";
            Weapons.text = $"Weapons: \t - ";
            Credits.text = $"Credits: \t - ";
        }
    }
}
