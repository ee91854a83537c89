/*
 * Positive Direction values face right, negative face left, and zero keeps the default of right.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
	public static class DirecionExtensions
	{
		public static bool ToFacingRight(this Direction value)
		{
			bool isFacingRight = true;
			if ((int)value > 0)
			{
				isFacingRight = true;
			}
			else if ((int)value < 0)
			{
				isFacingRight = false;
			}
			return isFacingRight;
		}
	}
}
