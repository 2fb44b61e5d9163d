/*
 * Each frame sets three groups of objects active or inactive from the player controller's hailing
 * state: one group shows while a hail is open, one hides while a hail is open, and one shows while
 * hailing is possible.
 */
using StellarRaider.Player;
using UnityEngine;

namespace StellarRaider.UI {
    public class HailingUI : MonoBehaviour {
        [SerializeField]
        private PlayerController playerController;
        [Header("--- Hail UI Components ---")]
        [SerializeField]
        private GameObject[] enabledWhilstCanHail;
        [SerializeField]
        private GameObject[] enabledWhilstHailing;
        [SerializeField]
        private GameObject[] disabledWhilstHailing;

        private void Update() {
            SetActive(!playerController.IsHailOpen, disabledWhilstHailing);
            SetActive(playerController.IsHailOpen, enabledWhilstHailing);
            // Applied last, so an object listed in more than one array takes this setting.
            SetActive(playerController.CanHail, enabledWhilstCanHail);
        }

        void SetActive(bool active, GameObject[] objs) {
            foreach (GameObject g in objs) {
                g.SetActive(active);
            }
        }
    }
}
