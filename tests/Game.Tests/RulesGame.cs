/*
 * Checks GameManager's high score table and its Start and Select handling in the space scene, and
 * the main menu lock while a panel is open, with clicks sent through Play.Do.
 */
using StellarRaider.Example;
using StellarRaider.Management;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesGame
    {
        [Fact]
        public void DeathStoresTheScoreAmongTheHighestAndOnlySelectStillWorks()
        {
            Play.Scene("SpaceEnvironment");
            Assert.Equal(new float[3], GameManager.GetHighScores(3));
            // The preset table is 500, 100 and 50, with room for three. A score of 300 at death
            // goes in second and pushes 50 out, and the fourth slot, beyond those stored, reads 0.
            PlayerPrefs.SetFloat("HighScore0", 500f);
            PlayerPrefs.SetFloat("HighScore1", 100f);
            PlayerPrefs.SetFloat("HighScore2", 50f);
            Host.Set(Object.FindObjectOfType<GameManager>(), "maxStoredScores", 3);

            GameManager.GivePlayerXP(300f);
            GameManager.GetPlayerShip().Health.TakeDamage(1000f, (GameObject)null);
            Assert.Equal(new[] { 500f, 300f, 100f, 0f }, GameManager.GetHighScores(4));

            GameManager.StartPressed();   // the dead can't pause
            Assert.False(GameManager.IsPaused);
            Assert.Equal(1f, Time.timeScale);
            // Select is honoured after death even though Start no longer pauses.
            GameManager.SelectPressed();
            Host.Step(0.02f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void StartPausesAndResumesAndSelectLeavesOnlyFromThePause()
        {
            Play.Scene("SpaceEnvironment");
            GameManager.SelectPressed();   // alive and playing: ignored
            Host.Step(0.02f);
            Assert.Equal("SpaceEnvironment", SceneManager.GetActiveScene().name);

            GameManager.StartPressed();
            Assert.True(GameManager.IsPaused);
            Assert.Equal(0f, Time.timeScale);
            // Time.time must not move while timeScale is 0, even across a second of updates.
            float time = Time.time;
            Host.Run(1f);
            Assert.Equal(time, Time.time);
            GameManager.StartPressed();
            Assert.False(GameManager.IsPaused);
            Assert.Equal(1f, Time.timeScale);

            // Select leaves only from the pause, and leaving restores normal time so the menu
            // scene is not frozen.
            GameManager.StartPressed();
            GameManager.SelectPressed();
            Host.Step(0.02f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(GameManager.IsPaused);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AnOpenPanelLocksTheMenuUntilItsPopupCloses()
        {
            Play.Scene("MainMenu");
            // With Settings open, the other buttons are ignored: Credits stays hidden, no quit is
            // requested and no game loads.
            Play.Do("click ShowSettings", "click ShowCredits", "click QuitGame", "click LoadGame");
            Assert.True(Scenes.Find("Settings").activeSelf);
            Assert.False(Scenes.Find("Credits").activeSelf);
            Assert.False(Host.QuitRequested);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            // Closing the popup unlocks the menu, so Credits now opens.
            Play.Do("click close", "click ShowCredits");
            Assert.False(Scenes.Find("Settings").activeSelf);
            Assert.True(Scenes.Find("Credits").activeSelf);
        }
    }
}
