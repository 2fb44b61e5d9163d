/*
 * Checks the dialogue queue in the live space scene by reading the subtitle text as time is
 * stepped. A repeated player bark is refused until a captain line is queued or the backoff passes.
 * A line whose sound never reports its end is cut off by the watchdog, while one with a real sound
 * ends with it. Pausing through GameManager stops a line's clock, whether the line was already
 * playing or started during the pause.
 */
using System.IO;
using System.Text;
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

            // Read from the manager so every timing below scales with the configured watchdog.
            float watchdog = Host.Get<float>(dialogue, "watchdogTimeout");
            Host.Step(0.02f);
            Assert.Equal(leave, subtitle.text);
            // Just short of the watchdog, the first bark still shows; the next 0.2 crosses it,
            // stops the bark with a warning and starts the queued Vance line.
            Host.Run(watchdog - 0.1f);
            Assert.Equal(leave, subtitle.text);
            Host.Run(0.2f);   // no sound ever reports its end: the watchdog stops it
            Assert.Contains("Warning: Dialogue file failed to stop on its own.", Play.Log);
            Assert.StartsWith("Vance: ", subtitle.text);

            GameManager.StartPressed();
            Host.Run(watchdog * 3);   // paused: the line's clock stands still
            Assert.StartsWith("Vance: ", subtitle.text);
            GameManager.StartPressed();
            // Vance played under 0.2 before the pause, so watchdog − 0.5 more keeps it below the
            // limit, and the next second crosses it so the second bark takes over.
            Host.Run(watchdog - 0.5f);
            Assert.StartsWith("Vance: ", subtitle.text);
            Host.Run(1f);
            Assert.Equal(leave, subtitle.text);
            // Once the last bark times out with nothing queued, the subtitle panel is hidden and
            // its text cleared.
            Host.Run(watchdog + 1f);
            Assert.False(subtitle.transform.parent.gameObject.activeSelf);
            Assert.Equal("", subtitle.text);

            Play.Log.Clear();
            dialogue.QueuePlayerDialogue(PlayerBarkMoment.Player_Leave);   // the backoff has long passed
            Assert.DoesNotContain(Play.Log, l => l.StartsWith("Warning: Will not queue"));
        }

        [Fact]
        public void ALineEndsWithItsSoundAndOneStartedWhilePausedWaitsForTheResume()
        {
            Play.Scene("SpaceEnvironment");
            var subtitle = Scenes.Find("SubtitleLine").GetComponent<TMP_Text>();
            Directory.CreateDirectory(Application.streamingAssetsPath);   // a key with a dot names a file there
            // Named after the dialogue moment followed by _0_ and the actor's voice key set below,
            // so the queued line finds this file.
            using (var wav = new BinaryWriter(File.Create(Path.Combine(Application.streamingAssetsPath, "Captain_Attack_After_Robbery_0_Test.wav"))))
            {
                // A minimal PCM WAV: mono, 8-bit, 1000 samples per second and 1000 data bytes, so
                // the sound lasts one second.
                wav.Write(Encoding.ASCII.GetBytes("RIFF"));
                wav.Write(36 + 1000);
                wav.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                wav.Write(16);
                wav.Write((short)1); wav.Write((short)1); wav.Write(1000); wav.Write(1000); wav.Write((short)1); wav.Write((short)8);
                wav.Write(Encoding.ASCII.GetBytes("data"));
                wav.Write(1000);
                wav.Write(new byte[1000]);   // one second
            }
            var actor = ScriptableObject.CreateInstance<Actor>();
            actor.actorVoice = "Test.wav";

            DialogueManager.Instance.QueueCaptainDialogue(actor, "Tester", DialogueMoment.Captain_Attack_After_Robbery);
            Host.Step(0.02f);
            Assert.StartsWith("Tester: ", subtitle.text);
            Host.Run(1.2f);   // the sound has ended, well before the watchdog
            Assert.Equal("", subtitle.text);
            Assert.DoesNotContain("Warning: Dialogue file failed to stop on its own.", Play.Log);

            GameManager.StartPressed();
            Host.Step(0.02f);
            DialogueManager.Instance.QueueCaptainDialogue(actor, "Tester", DialogueMoment.Captain_Attack_After_Robbery);
            // Queued during the pause, the line shows its subtitle at once, but its second only
            // starts on resume: still playing 0.5 after, ended 1.2 after.
            Host.Run(3f);
            Assert.StartsWith("Tester: ", subtitle.text);   // not heard during the pause
            GameManager.StartPressed();
            Host.Run(0.5f);
            Assert.StartsWith("Tester: ", subtitle.text);
            Host.Run(0.7f);
            Assert.Equal("", subtitle.text);
        }
    }
}
