// Stand-in for the Unity engine (UnityEngine): Random, a seeded xorshift128 generator (same sequence every run).
namespace UnityEngine
{
	public sealed class Random
	{
		static uint _x = 123456789, _y = 362436069, _z = 521288629, _w = 88675123;

		static uint Next()
		{
			uint t = _x ^ (_x << 11);
			_x = _y; _y = _z; _z = _w;
			return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
		}

		// In [0, 1], both ends included.
		public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

		public static float Range(float min, float max) => min + value * (max - min);

		// max excluded; when max < min it counts down from min, as Unity does.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true) {
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true) {
					Vector3 v = insideUnitSphere;
					if (v.sqrMagnitude > 1E-04f) return v.normalized;
				}
			}
		}
	}
}
