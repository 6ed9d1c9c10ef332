using UnityEngine;

/// <summary>
/// Easing functions in the shape of EasyAnimate.State&lt;T&gt;.EAInterpolate: from pA to pB as pQ runs 0..1.
/// </summary>
public static class Easing
{
	public static float Linear(float pA, float pB, float pQ)
	{
		return pA + (pB - pA) * pQ;
	}

	// Not clamped: PathWalker passes pQ above 1 to run ahead of its target.
	public static Vector3 Linear(Vector3 pA, Vector3 pB, float pQ)
	{
		return pA + (pB - pA) * pQ;
	}

	public static float EaseOutExpo(float pA, float pB, float pQ)
	{
		return pQ >= 1 ? pB : pA + (pB - pA) * (1 - Mathf.Pow(2, -10 * pQ));
	}
}
