// Stand-in for the Unity engine (UnityEngine): AnimationCurve, Hermite-interpolated keyframes, clamped outside its keys.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		/// <summary>
		/// The array is shared here, while Unity's keys hands out a copy.
		/// </summary>
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// No keys gives 0.
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			Keyframe[] k = (Keyframe[])keys.Clone();
			Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++) {
				if (time > k[i].time) continue;
				Keyframe a = k[i - 1], b = k[i];
				if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
				float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
					+ (3f * s2 - 2f * s3) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return k[k.Length - 1].value;
		}
	}
}
