using System.Collections.Generic;
using System.Linq;
using StellarRaider.Player;
using StellarRaider.Ships;
using StellarRaider.Ships.Stats;
using StellarRaider.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StellarRaider.Management
{
    /// <summary>
    /// Space scene's game flow: pause, the way back to the main menu, and the player's high scores.
    /// The static calls reach the one instance in the scene.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private PlayerShip playerShip;
        [SerializeField] private DeathUI deathUI;
        [SerializeField] private int maxStoredScores = 10;

        private static GameManager instance;
        private ShipHealth playerHealth;
        private bool scoreStored;

        public static bool IsPaused { get; private set; }

        private void Awake()
        {
            instance = this;
            IsPaused = false;
            Time.timeScale = 1f;
        }

        private void Start()
        {
            playerHealth = playerShip.GetComponent<ShipHealth>();
            playerHealth.HealthChanged += PlayerHealthChanged;
        }

        private void OnDestroy()
        {
            if (playerHealth != null)
            {
                playerHealth.HealthChanged -= PlayerHealthChanged;
            }
        }

        public static PlayerShip GetPlayerShip()
        {
            return instance == null ? null : instance.playerShip;
        }

        public static void GivePlayerXP(float xp)
        {
            GetPlayerShip()?.GetComponent<Experiance>().GiveExperience(xp);
        }

        /// <summary>
        /// Pauses or resumes the game; a dead player can't do either.
        /// </summary>
        public static void StartPressed()
        {
            var player = GetPlayerShip();
            if (player == null || !player.IsAlive()) return;

            IsPaused = !IsPaused;
            Time.timeScale = IsPaused ? 0f : 1f;
        }

        /// <summary>
        /// Leaves for the main menu, but only from the pause or after the player's death.
        /// </summary>
        public static void SelectPressed()
        {
            if (instance == null || (!IsPaused && instance.playerShip.IsAlive())) return;

            IsPaused = false;
            Time.timeScale = 1f;
            SceneManager.LoadScene("MainMenu");
        }

        /// <summary>
        /// The stored scores, highest first, max long; empty places are 0.
        /// </summary>
        public static float[] GetHighScores(int max)
        {
            var scores = new float[max];

            for (int i = 0; i < max; i++)
            {
                scores[i] = PlayerPrefs.GetFloat($"HighScore{i}", 0f);
            }

            return scores;
        }

        private void PlayerHealthChanged(float healthPoints, float maxHealth)
        {
            if (healthPoints > 0f || scoreStored) return;

            scoreStored = true;
            StoreHighScore(playerShip.GetComponent<Experiance>().ExperiancePoints);
            deathUI.ShowUI();
        }

        private void StoreHighScore(float score)
        {
            List<float> scores = GetHighScores(maxStoredScores).ToList();
            scores.Add(score);

            float[] sorted = scores.OrderByDescending(s => s).Take(maxStoredScores).ToArray();

            for (int i = 0; i < sorted.Length; i++)
            {
                PlayerPrefs.SetFloat($"HighScore{i}", sorted[i]);
            }

            PlayerPrefs.Save();
        }
    }
}
