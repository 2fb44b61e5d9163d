using StellarRaider.Dialogue;
using StellarRaider.Management;
using StellarRaider.Ships;
using UnityEngine;

namespace StellarRaider.Collectables
{
    /// <summary>
    /// Dropped cargo: the player's ship collects it by coming within range, and the drop is gone.
    /// </summary>
    [RequireComponent(typeof(CargoInventory))]
    public class CargoPickup : MonoBehaviour
    {
        [SerializeField]
        private float pickupRange = 25f;

        private CargoInventory cargo;

        private void Awake()
        {
            cargo = GetComponent<CargoInventory>();
        }

        private void Update()
        {
            var playerShip = GameManager.GetPlayerShip();

            if (playerShip == null || !playerShip.IsAlive()) return;

            if (Vector3.Distance(transform.position, playerShip.transform.position) > pickupRange) return;

            // CollectCargo leaves the drop as it is, so destroying it here stops a second pickup.
            playerShip.GetComponent<CargoInventory>().CollectCargo(cargo);
            DialogueManager.Instance.QueuePlayerDialogue(PlayerBarkMoment.Player_Cargo_Aquired);
            Destroy(gameObject);
        }
    }
}
