using UnityEngine;

namespace StellarRaider.ScriptableObjects
{
    /// <summary>
    /// A kind of cargo ship: the prefab spawned for it and how much cargo it can carry.
    /// </summary>
    [CreateAssetMenu(fileName = "Cargo Ship Type", menuName = "ScriptableObjects/Create Cargo Ship Type")]
    public class CargoShipType : ScriptableObject
    {
        public GameObject ShipPrefab;
        public int MaxCargoCapacity;
    }
}
