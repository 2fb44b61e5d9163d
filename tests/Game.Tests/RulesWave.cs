/*
 * Runs a wave in the loaded space scene through setup, aggression, surrender, completion and
 * removal. It then checks a wave whose cargo ship is destroyed right after setup. SetupWave
 * receives a spawn position, cargo ship details and escort entries of name, prefab and count. The
 * test reaches the spawned cargo ship and escort through their controllers and damages them as the
 * player.
 */
using System;
using StellarRaider.AI;
using StellarRaider.AI.Spawner;
using StellarRaider.Example;
using StellarRaider.Management;
using StellarRaider.ScriptableObjects;
using TMPro;
using UnityEngine;
using Xunit;

namespace StellarRaider.Tests
{
    public class RulesWave
    {
        [Fact]
        public void HitsTurnAWaveAggressiveAndItCompletesWhenCargoShipAndEscortsAreGone()
        {
            Play.Scene("SpaceEnvironment");
            var player = GameManager.GetPlayerShip();
            var wave = new GameObject("Test wave").AddComponent<Wave>();
            wave.SetupWave(new Vector3(0f, 0f, 300f), Resources.Load<CargoShipDetails>("CargoShipDetails/DustyLark"),
                new[] { Tuple.Create("Ace", Resources.Load<GameObject>("Prefabs/Fighter"), 1) }, 600f);
            var cargo = wave.GetComponentInChildren<AICargoController>().Ship.Health;
            var escort = wave.GetComponentInChildren<AIFighterController>().Ship.Health;
            Host.Step(0.02f);
            Assert.Equal(WaveState.Passive, wave.waveState);
            Assert.False(wave.IsAggressiveToPlayer);

            // A single player hit on the cargo ship turns the wave from Passive to Aggressive at
            // once, before any step.
            cargo.TakeDamage(5f, player);
            Assert.Equal(WaveState.Aggressive, wave.waveState);
            Host.Step(0.02f);
            // After one step, the scene's SubtitleLine text shows a line spoken by the wave.
            Assert.StartsWith("Captain Okoro: ", Scenes.Find("SubtitleLine").GetComponent<TMP_Text>().text);

            wave.Surrender();
            Host.Run(9.8f);
            cargo.TakeDamage(5f, player);   // still within the grace period
            Assert.Equal(WaveState.Surrendered, wave.waveState);
            Assert.False(wave.IsAggressiveToPlayer);
            // About 10.2 s after the surrender the same hit turns the wave aggressive again, so
            // the grace period ends between 9.8 s and 10.2 s.
            Host.Run(0.4f);
            cargo.TakeDamage(5f, player);
            Assert.Equal(WaveState.SurrenderedNowAggressive, wave.waveState);
            Assert.True(wave.IsAggressiveToPlayer);

            // Destroying the cargo ship alone does not complete the wave.
            cargo.TakeDamage(1000f, player);
            Host.Run(0.1f);
            Assert.False(wave.IsComplete);   // its escort still flies
            escort.TakeDamage(1000f, player);
            Host.Step(0.02f);
            Assert.True(wave.IsComplete);
            Host.Run(1.1f);
            // Within 1.1 s of completing, the wave's object is destroyed. Unity's overloaded ==
            // treats a destroyed object as equal to null.
            Assert.True(wave == null);

            var leaving = new GameObject("Leaving wave").AddComponent<Wave>();
            leaving.SetupWave(new Vector3(0f, 0f, 300f), Resources.Load<CargoShipDetails>("CargoShipDetails/DustyLark"),
                new[] { Tuple.Create("Ace", Resources.Load<GameObject>("Prefabs/Fighter"), 1) }, 1f);
            UnityEngine.Object.Destroy(leaving.GetComponentInChildren<AICargoController>().gameObject);   // its cargo ship is gone
            Play.Log.Clear();
            // The wave is expected to complete without logging any error, even though its cargo
            // ship was removed.
            Host.Run(1.5f);
            Assert.True(leaving.IsComplete);
            Assert.DoesNotContain(Play.Log, l => l.StartsWith("Error: "));
        }
    }
}
