using StellarRaider.Dialogue;
using StellarRaider.Example;
using StellarRaider.Management;
using TMPro;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesDialogue
    {
        [Fact]
        public void BarksAreHeldBackUntilACaptainSpeaksAndSilentLinesEndByTheWatchdogUnlessPaused()
        {
            Play.Scene("SpaceEnvironment");
            var dialogue = DialogueManager.Instance;
            var subtitle = Scenes.Find("SubtitleLine").GetComponent<TMP_Text>();
            const string leave = "Player: Never mind. Safe travels.";

            dialogue.QueuePlayerDialogue(PlayerBarkMoment.Player_Leave);
            dialogue.QueuePlayerDialogue(PlayerBarkMoment.Player_Leave);
            Assert.Contains("Warning: Will not queue Player_Leave because it was just queued", Play.Log);
            dialogue.QueueCaptainDialogue(Resources.Load<Actor>("Actors/Vance"), "Vance", DialogueMoment.Captain_Attack);
            Play.Log.Clear();
            dialogue.QueuePlayerDialogue(PlayerBarkMoment.Player_Leave);   // a captain line cleared the last bark
            Assert.Empty(Play.Log);

            float watchdog = Host.Get<float>(dialogue, "watchdogTimeout");
            Host.Step(0.02f);
            Assert.Equal(leave, subtitle.text);
            Host.Run(watchdog - 0.1f);
            Assert.Equal(leave, subtitle.text);
            Host.Run(0.2f);   // no sound ever reports its end: the watchdog stops it
            Assert.Contains("Warning: Dialogue file failed to stop on its own.", Play.Log);
            Assert.StartsWith("Vance: ", subtitle.text);

            GameManager.StartPressed();
            Host.Run(watchdog * 3);   // paused: the line's clock stands still
            Assert.StartsWith("Vance: ", subtitle.text);
            GameManager.StartPressed();
            Host.Run(watchdog - 0.5f);
            Assert.StartsWith("Vance: ", subtitle.text);
            Host.Run(1f);
            Assert.Equal(leave, subtitle.text);
            Host.Run(watchdog + 1f);
            Assert.False(subtitle.transform.parent.gameObject.activeSelf);
            Assert.Equal("", subtitle.text);

            Play.Log.Clear();
            dialogue.QueuePlayerDialogue(PlayerBarkMoment.Player_Leave);   // the backoff has long passed
            Assert.DoesNotContain(Play.Log, l => l.StartsWith("Warning: Will not queue"));
        }
    }
}
