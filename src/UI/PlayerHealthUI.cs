/*
 * Shows the player ship's health as a slider and a current/max label, and queues player dialogue
 * when health falls below a fraction of the maximum and when it is healed back to full. Start
 * finds the ship, subscribes to HealthChanged and draws the current values; after that, OnEnable
 * and OnDisable re-subscribe and unsubscribe. The cached values hold the previous event's numbers
 * for the full-heal check.
 */
using StellarRaider.Player;
using StellarRaider.Ships;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using StellarRaider.Dialogue;

namespace StellarRaider.UI {

    public class PlayerHealthUI : MonoBehaviour {
        [SerializeField]
        private Slider healthSlider;
        [SerializeField]
        private TMP_Text healthDisplay;
        [SerializeField]
        [Range(0.01f, 0.99f)]
        float lowHealthPercentage = 0.1f;

        ShipHealth health;
        bool lowHealthTriggered = false;
        float cachedHealth = 0f;
        float cachedMaxHealth = 0f;

        void Start() {
            PlayerShip foundPlayerShip = FindAnyObjectByType<PlayerShip>();
            GameObject playerShip = foundPlayerShip != null ? foundPlayerShip.gameObject : null;
            if (playerShip == null) {
                Debug.LogError("Player Health UI Failed to find player object.");
                return;
            }

            health = playerShip.GetComponent<ShipHealth>();

            health.HealthChanged += HealthChanged;

            if (health.HealthPoints > 0) {
                HealthChanged(health.HealthPoints, health.MaxHealthPoints);
            }else {
                healthSlider.value = 1f;
                healthDisplay.text = string.Empty;
                // With no health yet, the caches are set to the maximum so the next event cannot
                // count as a heal to full.
                cachedHealth = float.MaxValue;
                cachedMaxHealth = float.MaxValue;
            }
        }

        private void OnDestroy() {
            if (health != null)
                health.HealthChanged -= HealthChanged;
        }
        private void OnEnable() {
            if(health != null) 
                health.HealthChanged += HealthChanged;
        }

        private void OnDisable() {
            if (health != null)
                 health.HealthChanged -= HealthChanged; 
            
        }

        void HealthChanged(float currentHealth, float maxHealth) {
            // This local ratio hides the health field inside the method.
            var health = currentHealth / maxHealth;

            healthSlider.value = health;
            healthDisplay.text = $"{currentHealth}/{maxHealth}";

            // ---- Player commentary -----
            if (health < lowHealthPercentage && !lowHealthTriggered) {
                // Fires once per drop: a max of 200 and a current of 15 gives 0.075, below 0.1,
                // and the flag blocks repeats until the ratio climbs above the threshold again. A
                // ratio exactly at the threshold neither fires nor re-arms.
                DialogueManager.Instance.QueuePlayerDialogue(PlayerBarkMoment.Player_Health_Low);
                lowHealthTriggered = true;
            }
            // re-arm if player recovers
            if (lowHealthTriggered && health > lowHealthPercentage) {
                lowHealthTriggered = false;
            }

            // healed to full
            if (currentHealth == maxHealth
                && cachedHealth < currentHealth
                && cachedMaxHealth == maxHealth) {
                // Needs a lower previous value and an unchanged maximum, so raising the maximum to
                // meet current health does not count.
                DialogueManager.Instance.QueuePlayerDialogue(PlayerBarkMoment.Player_Health_Restored);
            }

            cachedHealth = currentHealth;
            cachedMaxHealth = maxHealth;
        }
    }
}
