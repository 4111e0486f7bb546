using UnityEngine;

public static class RandomUtil
{
	/// <summary>
	/// A value from [min1, max1] or from [min2, max2], each range picked half the time.
	/// </summary>
	public static float Rnd(float min1, float max1, float min2, float max2)
	{
		return Random.value < 0.5f ? Random.Range(min1, max1) : Random.Range(min2, max2);
	}
}
