/*
 * Shows the new level number in a text field and plays the fader's fade in, dwell and fade out;
 * Start blanks the text and hides the splash.
 */
using TMPro;
using UnityEngine;

namespace StellarRaider.UI {
    public class LevelUpSplash : MonoBehaviour {
        [SerializeField]
        CanvasFader levelUpSplash;
        [SerializeField]
        TMP_Text levelUpSplashText;

        void Start() {
            levelUpSplashText.text = "";
            levelUpSplash.SetAlpha(0f);
        }

        public void ShowSplash(int level) {
            levelUpSplashText.text = level.ToString();
            levelUpSplash.FadeInAndOut();
        }
    }
}
