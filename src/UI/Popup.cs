using UnityEngine;

namespace StellarRaider.UI {
    /// <summary>
    /// A menu panel; its close button hides it and unlocks the menu.
    /// </summary>
    public class Popup : MonoBehaviour {
        [SerializeField]
        private Menu menu;

        public void Close() {
            gameObject.SetActive(false);
            menu.PopupClosed();
        }
    }
}
