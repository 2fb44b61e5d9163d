/*
 * Shows the death screen by making the filter interactable and fading it in; it blocks raycasts
 * only once the fade completes.
 */
using UnityEngine;

namespace StellarRaider.UI {

    public class DeathUI : MonoBehaviour {
        [SerializeField]
        CanvasFader filter;

        public void ShowUI() {
            filter.SetCallBackAction(callback);
            filter.Interactable(true);
            filter.FadeIn();
        }

        void callback() {
             filter.BlocksRaycast(true);
        }
    }
}
