/*
 * Main-menu button handlers for loading scenes, quitting and opening one popup panel at a time.
 * panelIsOpen is set when a panel opens and is cleared only through PopupClosed, so the popup must
 * call it when it closes or the game, quit and panel buttons stay inert. Returning to the main
 * menu is never blocked.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StellarRaider.UI {
    public class Menu : MonoBehaviour {
        [SerializeField]
        private StudioEventEmitter backgroundMusic;

        [SerializeField]
        private GameObject SettingsPanel;
        [SerializeField]
        private GameObject HighScoresPanel;
        [SerializeField]
        private GameObject CreditsPanel;

        private bool panelIsOpen = false;

        public void LoadMainMenu() {
            SceneManager.LoadScene("MainMenu");
        }
        public void LoadGame() {
            if (panelIsOpen) return;
            // Sets the music event's MenuMusic parameter before the scene changes.
            backgroundMusic?.SetParameter("MenuMusic", 1);
            SceneManager.LoadScene("SpaceEnvironment");
        }

        public void QuitGame() {
            if (panelIsOpen) return;
            Application.Quit();
        }

        public void ShowSettings() {
            // The missing-panel warning is checked before the open-panel gate, so it still logs
            // while another panel is open.
            if (SettingsPanel == null) {
                Debug.LogWarning("Settings panel has not been defined.");
                return;
            }
            if (panelIsOpen) return;
            LoadUI(SettingsPanel);
        }
        public void ShowHighScrores() {
            if (HighScoresPanel == null) {
                Debug.LogWarning("High scores panel has not been defined.");
                return;
            }
            if (panelIsOpen) return;
            LoadUI(HighScoresPanel);
        }
        public void ShowCredits() {
            if (CreditsPanel == null) {
                Debug.LogWarning("Credits panel has not been defined.");
                return;
            }
            if (panelIsOpen) return;
            LoadUI(CreditsPanel);
        }

        void LoadUI(GameObject UIPanel) {
            panelIsOpen = true;
            UIPanel.SetActive(true);
        }

        /// <summary>
        /// Internal, so callers must be in the same assembly; this method does not hide the panel
        /// itself.
        /// </summary>
        internal void PopupClosed() {
            panelIsOpen = false;
        }
    }
}
