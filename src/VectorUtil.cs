/*
 * Compares squared lengths, so no square root is taken; exactly equal distance gives false.
 */
using UnityEngine;

public static class VectorUtil
{
	public static bool CloserThan(Vector3 a, Vector3 b, float distance)
	{
		return (a - b).sqrMagnitude < distance * distance;
	}
}
