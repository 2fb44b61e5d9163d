/*
 * For a given stat, supplies one sequence of additive modifiers and another of percentage
 * modifiers.
 */
using System.Collections;
using System.Collections.Generic;

namespace StellarRaider.Ships.Stats
{
	public interface IStatModifierProvider
	{
		IEnumerable<float> GetAdditiveStatModifiers(Stats stat);

		IEnumerable<float> GetPercentageStatModifiers(Stats stat);
	}
}
