// Stands in for the Unity engine: Random, one generator for the whole game.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>A float in [minInclusive, maxInclusive].</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			double t = generator.Next() / (double)(int.MaxValue - 1);
			return minInclusive + (float)((maxInclusive - minInclusive) * t);
		}

		/// <summary>An int in [minInclusive, maxExclusive); min itself when both are equal.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive > minInclusive) return generator.Next(minInclusive, maxExclusive);
			if (maxExclusive < minInclusive) return minInclusive - generator.Next(0, minInclusive - maxExclusive);
			return minInclusive;
		}
	}
}
