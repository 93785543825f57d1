/*
 * Tolerance comparisons for floats, vectors and colors, all built on the float FuzzyEquals.
 */
using UnityEngine;

namespace CyneTor.Helper
{
    public static class MathHelper
    {
		public static bool RGBAColorFuzzyEquals(Color colorA, Color colorB, float epsilon = 0.01F)
		{
			return FuzzyEquals(colorA.r, colorB.r, epsilon) &&
			FuzzyEquals(colorA.g, colorB.g, epsilon) &&
			FuzzyEquals(colorA.b, colorB.b, epsilon) &&
			FuzzyEquals(colorA.a, colorB.a, epsilon);
		}

		/// <summary>
		/// Same as the RGBA check but ignores alpha. Colors default to a 0.01 tolerance and vectors
		/// to 0.001.
		/// </summary>
		public static bool RGBColorFuzzyEquals(Color colorA, Color colorB, float epsilon = 0.01F)
		{
			return FuzzyEquals(colorA.r, colorB.r, epsilon) &&
			FuzzyEquals(colorA.g, colorB.g, epsilon) &&
			FuzzyEquals(colorA.b, colorB.b, epsilon);
		}

		public static bool FuzzyEquals(Vector3 vA, Vector3 vB, float epsilon = 0.001F)
		{
			return FuzzyEquals(vA.x, vB.x, epsilon) &&
			FuzzyEquals(vA.y, vB.y, epsilon) &&
			FuzzyEquals(vA.z, vB.z, epsilon);
		}

		public static bool FuzzyEquals(float a, float b, float epsilon)
		{
			// The test is strictly less than. 0.5 and 0.509 match with 0.01, but a difference
			// exactly equal to epsilon does not.
			return Mathf.Abs(a - b) < epsilon;
		}
    }
}
