/*
 * Enumerates four wave states, including a surrendered state that later turns aggressive.
 */
using StellarRaider.Ships;
using UnityEngine;
using UnityEngine.Profiling;

namespace StellarRaider.AI.Spawner
{
	public enum WaveState
	{
		Passive,
		Aggressive,
		Surrendered,
		SurrenderedNowAggressive,
	}
}
