namespace StellarRaider.Ships
{
	/// <summary>
	/// Used to identify the different types of <see cref="ICargo.CargoType"/>.
	/// </summary>
	public enum CargoType
	{
		Water,
		Food,
		Medicine,
		Technology,
		Credits,
		Weapons,
	}
}
