/*
 * Finds the first PlayerShip in the scene on Awake, then each frame copies its normalized boost
 * into the slider.
 */
using StellarRaider.Player;
using UnityEngine;
using UnityEngine.UI;

namespace StellarRaider.UI {
    public class PlayerBoostUI : MonoBehaviour {
        [SerializeField]
        private Slider boost;

        PlayerShip playerShip;

        private void Awake() {
            // The found ship's own object is searched again for PlayerShip, so playerShip refers
            // to the same component.
            PlayerShip foundPlayerShip = FindAnyObjectByType<PlayerShip>();
            GameObject playerShipGameObject = foundPlayerShip.gameObject;
            if (playerShipGameObject == null) {
                Debug.LogError("Player boost UI Failed to find player object.");
                return;
            }
            playerShip = playerShipGameObject.GetComponent<PlayerShip>();
        }
        
        private void Update() {
            boost.value = playerShip.GetNormalizedBoost();
        }
    }
}
