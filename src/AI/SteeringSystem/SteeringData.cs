using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
	/// <summary>
	/// Stores a packet of information for how a <see cref="IAITargetable"/> should move.
	/// </summary>
	public struct SteeringData
	{
		/// <summary>
		/// The direction that should be travelled in.
		/// </summary>
		public Vector3 Direction;

		/// <summary>
		/// The amount of throttle from 0 to 1. Null, means the throttle should not be changed.
		/// </summary>
		public float? Throttle;
	}
}
