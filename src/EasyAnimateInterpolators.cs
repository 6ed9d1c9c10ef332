using UnityEngine;

/// <summary>
/// Builds interpolation delegates that feed an AnimationCurve's output into Unity's lerp functions.
/// </summary>
public static class EasyAnimateInterpolators {

    //a is start, b is end, q is from 0-1, derived from a Unity animation curve.
    public static EasyAnimate.State<float>.EAInterpolate CurveInterpolator (AnimationCurve pCurve) {
    
        //Pass in the interpolation curve to this method, and you'll get a delegate pointing to the effects of that method.
        return delegate(float pA, float pB, float pQ)
        {
            // Mathf.Lerp clamps its factor to 0..1, so curve values above 1 or below 0 give no
            // overshoot.
            return Mathf.Lerp(pA, pB, pCurve.Evaluate(pQ));
        };
    }

    ///Like CurveInterpolator, but uses the Mathf.LerpAngle for rotations.
    public static EasyAnimate.State<float>.EAInterpolate CurveAngleInterpolator(AnimationCurve pCurve)
    {

        //Pass in the interpolation curve to this method, and you'll get a delegate pointing to the effects of that method.
        return delegate(float pA, float pB, float pQ)
        {
            // LerpAngle takes the shortest way round, so 350 to 10 moves 20 degrees through 0.
            return Mathf.LerpAngle(pA, pB, pCurve.Evaluate(pQ));
        };
    }
}
