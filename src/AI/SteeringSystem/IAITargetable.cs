using UnityEngine;

namespace StellarRaider.AI.SteeringSystem
{
	/// <summary>
	/// This interface should be implemented by things that will use <see cref="SteeringSystem"/>.
	/// If the thing is going to be used as a target by <see cref="SteeringSystem"/> it should also implement <see cref="ITargetObject"/>.
	/// </summary>
	public interface IAITargetable
	{
		/// <summary>
		/// Is called every frame by <see cref="SteeringSystem"/>. Sets the direction and throttle required to achieve the desired velocity.
		/// </summary>
		/// <param name="direction">The direction that should be travelled in.</param>
		/// <param name="throttle">The amount of throttle from 0 to 1.</param>
		public void SetTargetVelocity(Vector3 direction, float throttle);

		/// <summary>
		/// Gets the actual velocity of the IAITargetable.
		/// </summary>
		public Vector3 GetActualVelocity();

		/// <summary>
		/// Gets the actual speed of the IAITargetable measured in the direction it is facing.
		/// </summary>
		public float GetActualForwardSpeed();
	}
}
