// Stand-in for the Unity engine (UnityEngine): Random, a seedable generator (xorshift128).
using System;

namespace UnityEngine
{
	public class Random
	{
		static int current;
		static uint s0, s1, s2, s3;

		static Random() => InitState(Environment.TickCount);

		public static int seed
		{
			get => current;
			set => InitState(value);
		}

		// The four state words come from the seed through a linear congruential step, as none may be all zero.
		public static void InitState(int value)
		{
			current = value;
			s0 = (uint)value;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// Both ends included.
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
		public static float Range(float min, float max) => min + (max - min) * value;
		// The maximum is excluded; min when max <= min.
		public static int Range(int min, int max) => max <= min ? min : (int)(min + Next() % (long)(max - (long)min));
	}
}
