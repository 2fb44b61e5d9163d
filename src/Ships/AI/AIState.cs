/*
 * Enumerates three AI states: Neutral, Aggrivated and Retreating.
 */
namespace StellarRaider.Ships.AI
{
	public enum AIState
	{
		Neutral,
		Aggrivated,
		Retreating
	}
}
