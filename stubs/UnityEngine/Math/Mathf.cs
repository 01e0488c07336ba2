// Stand-in for UnityEngine's Mathf (engine core): float math helpers, with a real 2D Perlin noise.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Acos(float f) => (float)Math.Acos(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		/// <summary>Classic gradient noise on a 256-cell permutation, mapped to about 0..1 like Unity's.</summary>
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
			float xf = x - (float)Math.Floor(x), yf = y - (float)Math.Floor(y);
			float u = Fade(xf), v = Fade(yf);
			int aa = Perm(Perm(xi) + yi), ab = Perm(Perm(xi) + yi + 1), ba = Perm(Perm(xi + 1) + yi), bb = Perm(Perm(xi + 1) + yi + 1);
			float n = LerpRaw(LerpRaw(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u), LerpRaw(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u), v);
			// Clamped to 0..1 here; Unity's PerlinNoise can return values slightly below 0 or
			// above 1.
			return Clamp01((n + 1f) * 0.5f);
		}

		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		static float LerpRaw(float a, float b, float t) => a + (b - a) * t;
		static int Perm(int i) => (int)(((uint)(i & 255) * 2654435761u >> 13) & 255);
		static float Grad(int h, float x, float y) => ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
	}
}
