using UnityEngine;

namespace StellarRaider.ScriptableObjects
{
    /// <summary>
    /// One predefined cargo ship: its name, its captain and the type of ship it flies.
    /// </summary>
    [CreateAssetMenu(fileName = "Cargo Ship", menuName = "ScriptableObjects/Create Cargo Ship Details")]
    public class CargoShipDetails : ScriptableObject
    {
        public string shipName;
        public string captainName;
        public string GreetingSubtitleLine;
        public Dialogue.Actor Actor;
        public Material material;
        public CargoShipType type;
    }
}
