/*
 * Engine modes with explicit integer values, from Reverse at -1 up to FTL at 3.
 */
namespace StellarRaider.Ships
{
	public enum EngineMode
	{
		Reverse = -1,
		Neutral = 0,
		Forward = 1,
		Boost = 2,
		FTL = 3,
	}
}
