// Stand-in for UnityEngine's Random (engine core): seeded pseudo-random numbers (Engine.Reset seeds 0).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random _rng = new System.Random(0);

		public static void InitState(int seed) => _rng = new System.Random(seed);

		/// <summary>An int from min (inclusive) to max (exclusive); min when the range is empty.</summary>
		public static int Range(int min, int max) => max <= min ? min : min + _rng.Next(max - min);

		/// <summary>A float from min to max, both inclusive.</summary>
		public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);
	}
}
