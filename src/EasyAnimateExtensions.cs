/*
 * Extension helpers that build EasyAnimate.State entries for common tweens and register each one
 * on an EasyAnimate instance through Set under a channel name. Every helper stamps StartTime from
 * Now(), and most fall back to a shared linear easing when no interpolator is given. Transform
 * helpers key the channel on the target's name plus a suffix. Float-based ones set endValue to 1
 * and map the value passed to a setter closure onto position, scale or rotation. Each helper
 * returns its state, except Timeout, which returns its generated channel name.
 */
using System;
using UnityEngine;

public static class EasyAnimateExtensions
{
    /// <summary>
    /// One shared delegate instance, substituted by every helper whose pInterpolator argument is
    /// null.
    /// </summary>
    public static readonly EasyAnimate.State<float>.EAInterpolate DEFAULT_INTERPOLATOR = new EasyAnimate.State<float>.EAInterpolate(Easing.Linear);

    /// <summary>
    /// Static counter for Timeout channel names, so names stay distinct across all EasyAnimate
    /// instances; the first call yields "__TIMEOUT__0".
    /// </summary>
    private static int timeoutAutonameIterator = 0;

    public static EasyAnimate.State<float> ValueFromTo(this EasyAnimate pSelf, string pChannel, float pFrom, float pTo, float pDuration, EasyAnimate.State<float>.EAInterpolate pInterpolator = null, Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // No setter is attached, so the animated value is reachable only through the returned
        // state; repeated calls with the same pChannel pass the same key to Set.
        var animate = new EasyAnimate.State<float>()
        {
            startValue = pFrom,
            endValue = pTo,
            StartTime = pSelf.Now(),
            duration = pDuration,
            interpolator = pInterpolator,
            onCompleted = pOnComplete
        };
        pSelf.Set(pChannel, animate);
        return animate;
    }

    public static string Timeout(this EasyAnimate pSelf, float pDuration, Action pOnComplete)
    {
        // Post-increment: the name uses the current count, then the counter moves on by one.
        var name = "__TIMEOUT__" + (timeoutAutonameIterator++);

        // The state carries no setter or interpolator, so pOnComplete is its only field with an
        // effect.
        pSelf.Set(name, new EasyAnimate.State<float>()
        {
            endValue = 1,
            onCompleted = pOnComplete,
            StartTime = pSelf.Now(),
            duration = pDuration,
        });

        return name;
    }

    public static EasyAnimate.State<Vector3> TranslateTo(this EasyAnimate pSelf,
        Transform pTarget,
        Vector3 pDestination,
        float pDuration,
        EasyAnimate.State<float>.EAInterpolate pInterpolator = null,
        Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // startValue is read now, so the tween runs from wherever the object sits at call time;
        // CreateInterpolator wraps the float easing to yield Vector3 values.
        var animate = new EasyAnimate.State<Vector3>()
        {
            startValue = pTarget.position,
            endValue = pDestination,
            interpolator = CreateInterpolator(pInterpolator),
            StartTime = pSelf.Now(),
            duration = pDuration,
            onCompleted = pOnComplete,
            setter = pPosition => pTarget.position = pPosition
        };
        // Same "_translate" key as the Transform-destination overload; objects sharing a name also
        // share a key.
        pSelf.Set(pTarget.name + "_translate", animate);
        return animate;
    }

    public static EasyAnimate.State<float> TranslateTo(this EasyAnimate pSelf,
        Transform pTarget,
        Transform pDestination,
        float pDuration,
        EasyAnimate.State<float>.EAInterpolate pInterpolator = null,
        Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // Start is captured once, but pDestination.position is read inside the setter on each
        // call, so the tween follows a moving destination; with s = (0,0,0), destination at
        // (10,0,0) and q = 0.5, the target is placed at (5,0,0).
        var s = pTarget.position;
        var animate = new EasyAnimate.State<float>()
        {
            endValue = 1,
            interpolator = pInterpolator,
            StartTime = pSelf.Now(),
            duration = pDuration,
            onCompleted = pOnComplete,
            setter = q => pTarget.position = Vector3.Lerp(s, pDestination.position, q)
        };
        pSelf.Set(pTarget.name + "_translate", animate);
        return animate;
    }

    public static EasyAnimate.State<float> ScaleLocalTo(this EasyAnimate pSelf,
        Transform pTarget,
        Vector3 pTargetScale,
        float pDuration,

        EasyAnimate.State<float>.EAInterpolate pInterpolator = null,
        Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // Start scale is captured at call time; Vector3.Lerp clamps q to [0,1], so overshooting
        // easings stop at the end scales.
        var s = pTarget.localScale;
        var animate = new EasyAnimate.State<float>()
        {
            endValue = 1,
            interpolator = pInterpolator,
            StartTime = pSelf.Now(),
            duration = pDuration,
            onCompleted = pOnComplete,
            setter = q => pTarget.localScale = Vector3.Lerp(s, pTargetScale, q)
        };
        pSelf.Set(pTarget.name + "_scale", animate);
        return animate;
    }

    public static EasyAnimate.State<Vector3> TranslateLocalTo(this EasyAnimate pSelf,
        Transform pTarget,
        Vector3 pNewPosition,
        float pDuration,

        EasyAnimate.State<float>.EAInterpolate pInterpolator = null,
        Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // Local-space counterpart of TranslateTo; its "_translateLocal" key is separate from
        // "_translate".
        var animate = new EasyAnimate.State<Vector3>()
        {
            startValue = pTarget.localPosition,
            endValue = pNewPosition,
            interpolator = CreateInterpolator(pInterpolator),
            StartTime = pSelf.Now(),
            duration = pDuration,
            onCompleted = pOnComplete,
            setter = pPosition => pTarget.localPosition = pPosition
        };
        pSelf.Set(pTarget.name + "_translateLocal", animate);
        return animate;
    }

    public static EasyAnimate.State<float> Rotate(this EasyAnimate pSelf,
        Transform pTarget,
        Quaternion pDestination,
        float pDuration,

        EasyAnimate.State<float>.EAInterpolate pInterpolator = null,
        Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // Start rotation is captured at call time; Quaternion.Slerp clamps q, so the rotation
        // stays between start and pDestination.
        var start = pTarget.transform.localRotation;
        var animate = new EasyAnimate.State<float>()
        {
            endValue = 1,
            interpolator = pInterpolator,
            StartTime = pSelf.Now(),
            duration = pDuration,
            onCompleted = pOnComplete,
            setter = q => pTarget.localRotation = Quaternion.Slerp(start, pDestination, q)
        };
        pSelf.Set(pTarget.name + "_rotate", animate);
        return animate;
    }

    public static EasyAnimate.State<float> Rotate(this EasyAnimate pSelf,
        Transform pTarget,
        Vector3 pAxis,
        float pRotation,
        float pDuration,

        EasyAnimate.State<float>.EAInterpolate pInterpolator = null,
        Action pOnComplete = null)
    {
        if (pInterpolator == null) pInterpolator = DEFAULT_INTERPOLATOR;
        // Sets an absolute local rotation of pRotation * q degrees about pAxis, wrapped to [0,
        // 360) by Mathf.Repeat, and ignores the earlier rotation; pRotation = 450 with q = 1 gives
        // 90 degrees.
        var animate = new EasyAnimate.State<float>()
        {
            endValue = 1,
            interpolator = pInterpolator,
            StartTime = pSelf.Now(),
            duration = pDuration,
            onCompleted = pOnComplete,
            setter = q => pTarget.localRotation = Quaternion.AngleAxis(Mathf.Repeat(pRotation * q, 360f), pAxis)
        };
        // Same "_rotate" key as the quaternion overload.
        pSelf.Set(pTarget.name + "_rotate", animate);
        return animate;
    }

    public static EasyAnimate.State<Vector3>.EAInterpolate CreateInterpolator(EasyAnimate.State<float>.EAInterpolate pInterpolator)
    {
        return
            (a, b, c) =>
            {
                // Gets an eased fraction from progress c over the range 0 to 1, then blends a and
                // b by it; Vector3.Lerp clamps that fraction, so overshooting easings are cut at
                // the endpoints.
                var t = pInterpolator(0, 1, c);
                return Vector3.Lerp(a, b, t);
            };
    }

    public static EasyAnimate.State<float> PlayUnityAnimation(this EasyAnimate pSelf, Animation pAnimationComponent, string pClip, Action pOnComplete)
    {
        AnimationState d = pAnimationComponent[pClip];
        // Rewinds so a replay starts from the beginning; PlayMode.StopAll also stops the
        // component's other clips.
        d.time = 0;
        pAnimationComponent.Play(pClip, PlayMode.StopAll);
        // A 2-second clip at speed 0.5 gives a 4-second duration; there is no setter, so the state
        // only times the clip for pOnComplete.
        var animate = new EasyAnimate.State<float>()
        {
            endValue = 1,
            StartTime = pSelf.Now(),
            duration = d.length / d.speed,
            interpolator = Mathf.Lerp,
            onCompleted = pOnComplete
        };
        pSelf.Set("_animation_" + pClip, animate);
        return animate;
    }
}
