/*
 * Shows the player's experience as progress through the current level, plus a label with the level
 * and score, by listening to the player ship's experience and level events while enabled. A level
 * change stores the experience bounds of the new level, and each experience change fills the
 * slider between those bounds. Level-ups that are not passive also notify a MusicController, if
 * one exists, and show the level-up splash.
 */
using StellarRaider.Ships.Stats;
using StellarRaider.Player;
using StellarRaider.Management;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace StellarRaider.UI {
    public class PlayerExperienceUI : MonoBehaviour {
        [SerializeField]
        private Slider experienceSlider;
        [SerializeField]
        private TMP_Text experienceText;
        [SerializeField]
        private LevelUpSplash levelUpSplash;

        Experiance playerXP;
        StellarRaider.Ships.Stats.BaseStat stats;
        float currentLevelXP;
        float nextLevelXP;
        int level;
        float xp;

        private void Awake() {
            PlayerShip foundPlayerShip = FindAnyObjectByType<PlayerShip>();
            GameObject playerShipGameObject = foundPlayerShip.gameObject;
            if (playerShipGameObject == null) {
                Debug.LogError("Player Experience UI Failed to find player object.", this);
                return;
            }
            playerXP = playerShipGameObject.GetComponent<Experiance>();
            stats = playerShipGameObject.GetComponent<StellarRaider.Ships.Stats.BaseStat>();
        }

        void OnEnable() {
            playerXP.ExperienceChanged += PlayerXP_ExperienceChanged;
            stats.LevelChanged += Stats_LevelChanged;
        }
        
        private void OnDisable() {
            playerXP.ExperienceChanged -= PlayerXP_ExperienceChanged;
            stats.LevelChanged -= Stats_LevelChanged;
        }

        private void Stats_LevelChanged(int newLevel, bool passive) {
            if (newLevel > 1) {
                // The threshold looked up for the previous level is where the new level starts;
                // level 1 starts at 0.
                currentLevelXP = stats.GetStatFor(Stats.ExperianceToLevelUp, newLevel - 1);
                if (!passive) {
                    var ms=FindObjectOfType<MusicController>();
                    if (ms != null) {
                        ms.LevelUp();
                    }
                    levelUpSplash.ShowSplash(newLevel);
                }
                level = newLevel;
            } else {
                currentLevelXP = 0f;
                level = 1;
            }
            updateTextLabel(level, xp);
            // Looked up after the label update; the slider itself is not redrawn until the next
            // experience change.
            nextLevelXP = stats.GetStatFor(Stats.ExperianceToLevelUp);
        }

        private void PlayerXP_ExperienceChanged(float experiencePoints, bool passive) {
            xp = experiencePoints;
            // The fraction of the way through the level: with bounds 100 and 250, an experience of
            // 175 gives 0.5.
            experienceSlider.value = (xp - currentLevelXP) / (nextLevelXP - currentLevelXP);
            updateTextLabel(level, xp);
        }

        void updateTextLabel(int level, float xp) {
            experienceText.text = $"Level: {level} Score: {xp}";
        }
    }
}
