/*
 * Enumerates two weapon modes, All and RoundRobin.
 */
namespace StellarRaider.Weapons
{
	public enum WeaponMode
	{
		All,
		RoundRobin,
	}
}
