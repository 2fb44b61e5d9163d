/*
 * Each frame splits the player ship's speed and throttle across forward and reverse sliders, and
 * prints the raw forward speed in whole metres per second.
 */
using StellarRaider.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace StellarRaider.UI {
    public class PlayerEnginesUI : MonoBehaviour {
        [SerializeField]
        private Slider fwdThrottle;
        [SerializeField]
        private Slider revThrottle;
        [SerializeField]
        private Slider fwdSpeed;
        [SerializeField]
        private Slider revSpeed;
        [SerializeField]
        private TMP_Text speedText;
        
        PlayerShip playerShip;
        

        private void Awake() {
            PlayerShip foundPlayerShip = FindAnyObjectByType<PlayerShip>();
            GameObject playerShipGameObject = foundPlayerShip.gameObject;
            if(playerShipGameObject == null) {
                Debug.LogError("Player Engine UI Failed to find player object.");
                return;
            }
            playerShip = playerShipGameObject.GetComponent<PlayerShip>();
        }

        private void Update() {
            var speed = playerShip.GetNormalizedForwardSpeed();

            // Both sliders only get non-negative amounts: speed 0.4 fills fwdSpeed to 0.4, speed
            // -0.4 fills revSpeed to 0.4, and zero empties both.
            if(speed > 0f) {
                fwdSpeed.value = speed;
                revSpeed.value = 0f;
            }else if (speed < 0f) {
                fwdSpeed.value=0f;
                revSpeed.value = -speed;
            }
            else {
                fwdSpeed.value = 0f;
                revSpeed.value = 0f;
            }

            var throttle = playerShip.ThrottlePosition;
            // The throttle bar is chosen by the sign of speed, not the sign of throttle, and the
            // reverse bar takes the negated throttle. At zero speed neither bar shows throttle.
            if (speed > 0f) {
                fwdThrottle.value = throttle;
                revThrottle.value = 0f;
            }else if (speed < 0f) {
                fwdThrottle.value = 0f;
                revThrottle.value = -throttle;
            }
            else {
                fwdThrottle.value = 0f;
                revThrottle.value = 0f;
            }

            // "{0:0}" rounds to a whole number, so 12.7 shows as 13 m/s.
            speedText.text = string.Format("{0:0} m/s", playerShip.ForwardSpeed);
        }
    }
}
