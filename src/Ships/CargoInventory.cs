/*
 * Holds a ship's cargo counts in six public fields and sends every typed read and write through a
 * switch over CargoType. AddCargo is a read followed by a write. SetCargoQty refuses negative
 * totals and raises OnChange after each accepted write, so adds, drops and collects notify
 * listeners once per cargo type they touch. DropCargo removes a share of each held type and spawns
 * one prefab per type at the drop point, carrying the removed amount. CollectCargo adds another
 * inventory's amounts into this one.
 */
using System;
using StellarRaider.Collectables;
using UnityEngine;

namespace StellarRaider.Ships
{
    public class CargoInventory : MonoBehaviour
    {
        [SerializeField]
        private Transform cargoDropPoint;

        [SerializeField]
        private GameObject cargoDropPrefab;

        public int water;
        public int food;
        public int medicine;
        public int technology;
        public int credits;
        public int weapons;
        public Action OnChange { get; internal set; }
        public int peopleOnBoard;

        /// <summary>
        /// An unknown value logs a warning and reads as zero, so AddCargo on such a type starts
        /// from 0.
        /// </summary>
        public int GetCargoQty(CargoType typeOfCargo)
        {
            switch(typeOfCargo)
            {
                case CargoType.Water:
                return water;
                case CargoType.Food:
                return food;
                case CargoType.Medicine:
                return medicine;
                case CargoType.Technology:
                return technology;
                case CargoType.Credits:
                return credits;
                case CargoType.Weapons:
                return weapons;
                default:
                Debug.LogWarning("Unknown cargo type being used");
                return 0;
            }
        }

        /// <summary>
        /// Sums the six cargo fields only; peopleOnBoard is not counted.
        /// </summary>
        public int GetTotalCargoQty()
        {
            return food + water + medicine + technology + credits + weapons;
        }

        public void SetCargoQty(CargoType typeOfCargo, int qty)
        {
            // A negative target is dropped silently with no OnChange, so an AddCargo that would
            // take a type below zero leaves it unchanged.
            if(qty < 0)
            {
                return;
            }
            switch(typeOfCargo)
            {
                case CargoType.Water:
                water = qty;
                break;
                case CargoType.Food:
                food = qty;
                break;
                case CargoType.Medicine:
                medicine = qty;
                break;
                case CargoType.Technology:
                technology = qty;
                break;
                case CargoType.Credits:
                credits = qty;
                break;
                case CargoType.Weapons:
                weapons = qty;
                break;
                default:
                Debug.LogWarning("Unknown cargo type being used");
                break;
            }
            // Fires even for an unknown type, after the warning.
            OnChange?.Invoke();
        }

        public void AddCargo(CargoType type, int qty)
        {
            SetCargoQty(type, GetCargoQty(type) + qty);
        }

        public static CargoType GetRandomCargoType() 
        {
            var cargoTypeCount = Enum.GetNames(typeof(CargoType)).Length;
            // The integer Range excludes its upper bound, so the index falls in [0, count).
            return (CargoType)UnityEngine.Random.Range(0, cargoTypeCount);
        }

        internal void DropCargo(float percentageToDrop)
        {
            if (cargoDropPoint == null)
            {
                Debug.LogError("Must have a drop point set", this);
                return;
            }

            if (cargoDropPrefab == null)
            {
                Debug.LogError("Must have a cargo prefab set.", this);
                return;
            }

            percentageToDrop = Mathf.Clamp01(percentageToDrop);

            foreach (CargoType cargoType in Enum.GetValues(typeof(CargoType)))
            {
                int qty = GetCargoQty(cargoType);

                if (qty > 0)
                {
                    // Rounding up means any positive share drops at least one unit: 7 units at 0.5
                    // drops 4 and keeps 3, and at 1 the whole amount goes and 0 remains.
                    int qtyToDrop = Mathf.CeilToInt(qty * percentageToDrop);

                    AddCargo(cargoType, -qtyToDrop);


                    var cargoObject = Instantiate(cargoDropPrefab);
                    cargoObject.transform.position = cargoDropPoint.transform.position;

                    var cargo = cargoObject.GetComponent<CargoInventory>();

                    // Only a prefab carrying its own CargoInventory receives the dropped amount.
                    cargo?.SetCargoQty(cargoType, qtyToDrop);
                    

                }
            }
                
        }

        /// <summary>
        /// The source inventory is read, not emptied.
        /// </summary>
        internal void CollectCargo(CargoInventory inventory)
        {
            foreach (CargoType cargoType in Enum.GetValues(typeof(CargoType)))
            {
                int qty = inventory.GetCargoQty(cargoType);

                AddCargo(cargoType, qty);                    
            }
        }
    }
}
