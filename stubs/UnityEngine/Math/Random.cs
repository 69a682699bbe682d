// Stand-in for the engine's Random (UnityEngine): a seeded, deterministic generator (a 32-bit counter with an output mix).
using System;

namespace UnityEngine
{
	// Not static: the game creates instances of it, though every member is static.
	public sealed class Random
	{
		private const int InitialSeed = 1;

		// The whole generator state. Any value is valid, so reading seed and writing it back later
		// reproduces the same sequence from that point.
		private static uint state = unchecked((uint)InitialSeed);

		public static int seed
		{
			get { return unchecked((int)state); }
			set { state = unchecked((uint)value); }
		}

		private static uint NextUInt()
		{
			unchecked
			{
				state += 0x6D2B79F5u;
				uint t = state;
				t = (t ^ (t >> 15)) * (t | 1u);
				t ^= t + (t ^ (t >> 7)) * (t | 61u);
				return t ^ (t >> 14);
			}
		}

		// A float in [0, 1], both ends included.
		public static float value { get { return (float)(NextUInt() / 4294967295.0); } }

		// Inclusive of both ends.
		public static float Range(float min, float max)
		{
			return (float)(min + (max - (double)min) * (NextUInt() / 4294967295.0));
		}

		// max is excluded; with max < min the result lies in (max, min]; with max == min it is min.
		public static int Range(int min, int max)
		{
			if (max == min) return min;
			if (max > min) return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
			return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
		}

		// A uniformly distributed rotation.
		public static Quaternion rotation
		{
			get
			{
				double u1 = NextUInt() / 4294967296.0, u2 = NextUInt() / 4294967296.0, u3 = NextUInt() / 4294967296.0;
				double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
				return new Quaternion(
					(float)(a * Math.Sin(2 * Math.PI * u2)), (float)(a * Math.Cos(2 * Math.PI * u2)),
					(float)(b * Math.Sin(2 * Math.PI * u3)), (float)(b * Math.Cos(2 * Math.PI * u3)));
			}
		}

		internal static void Reset() { state = unchecked((uint)InitialSeed); }
	}
}
