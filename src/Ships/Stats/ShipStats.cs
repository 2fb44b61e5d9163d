namespace StellarRaider.Ships.Stats
{
	/// <summary>
	/// The different types of ship categories
	/// </summary>
	public enum ShipClass
	{
		/// <summary>
		/// Error is -1, outside the range of real classes from zero up.
		/// </summary>
		Error = -1,
		Player = 0,
		Fighter = 1,
		Corvet = 2,
		Cargo = 3,
	}

	/// <summary>
	/// All the stats possible for a ship to have.
	/// </summary>
	public enum Stats
	{
		ExperianceToLevelUp,
		MaxHealth,
		ExperianceReward,
		ChaseRange,
		WeaponDamageMultiplyer,
		WeaponRechargeRate,
		WeaponRangeMultiplyer,
		RepairRate,
		RepairDelay,
		RollPower,
		YawPower,
		PitchPower,
		AIRotationPower,
		MaxSpeedMultiplyer,
		MaxAccelerationMultiplyer,
		MaxDecelerationMultiplyer,
		BoostAmmount,
		BoostMultiplyer,
	}
}
