/*
 * Enumerates the two genders, Male and Female, in the dialogue namespace.
 */
namespace StellarRaider.Dialogue
{
	public enum Gender
	{
		Male,
		Female,
	}
}
