using UnityEngine;

/// <summary>
/// Easing curves: each takes a progress k from 0 to 1 and returns the eased progress, 0 at 0 and 1
/// at 1.
/// </summary>
public static class Easing
{
	public static class Cubic
	{
		public static float Out(float k)
		{
			k -= 1f;
			return k * k * k + 1f;
		}
	}

	public static class Exponential
	{
		public static float Out(float k)
		{
			return (k >= 1f) ? 1f : 1f - Mathf.Pow(2f, -10f * k);
		}
	}

	public static class Sinusoidal
	{
		public static float Out(float k)
		{
			return Mathf.Sin(k * Mathf.PI * 0.5f);
		}

		public static float InOut(float k)
		{
			return 0.5f * (1f - Mathf.Cos(Mathf.PI * k));
		}
	}
}
