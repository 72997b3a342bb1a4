// Stand-in for the Unity engine's Random (UnityEngine): a seeded generator with Unity's range rules.
namespace UnityEngine
{
	public static class Random
	{
		internal static System.Random rng = new System.Random(12345);

		public static float value { get { return (float)rng.NextDouble(); } }

		// Both ends inclusive for floats.
		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive); }

		// The upper bound is excluded for ints; an empty range gives min.
		public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }
	}
}
