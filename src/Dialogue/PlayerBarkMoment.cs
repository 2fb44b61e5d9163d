/*
 * Enumerates player bark moments; Uninitalised sits at int.MaxValue, well clear of the values 0 to
 * 6.
 */
namespace StellarRaider.Dialogue
{
	public enum PlayerBarkMoment
	{
		Player_Demand_All_Cargo,
		Player_Demand_One_Third,
		Player_Leave,
		Player_Cargo_Aquired,
		Player_Health_Low,
		Player_Health_Restored,
		Player_UnderAttack,
		Uninitalised = int.MaxValue
	}
}
