/*
 * Enumerates captain dialogue moments, from unprovoked attacks to surrendering all or a third of
 * the cargo.
 */
namespace StellarRaider.Dialogue
{
	public enum DialogueMoment
	{
		Captain_Unprovoked_Attacked,
		Captain_Attack_After_Robbery,
		Captain_Surrender_Cargo_After_Attack,
		Captain_Surrender_All_Cargo,
		Captain_Surrender_One_Third_Cargo,
		Captain_Attack,
	}
}
