/*
 * Poses targetGameObject at one fixed time of animationClip, at once and with zero length. The
 * same pose is applied whether it is played or sampled for the start or end state.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Manipulators/Animation/Sample Animation")]
public class SampleAnimation : HelloSequence
{
    public GameObject targetGameObject;
    public AnimationClip animationClip;
    public float time;
    public bool useNormalizedTime = false;
    
    protected override void Initialize ()
    {
        length = 0.0f;
    }
    
    protected override IEnumerator SequenceRoutine ()
    {
        Sequence();
        yield return null;
    }

    protected override void SampleStart ()
    {
        Sequence();
    }

    protected override void SampleEnd ()
    {
        Sequence();
    }

    private void Sequence ()
    {

        // Normalized time is a fraction of the clip: 0.5 on a 2 second clip samples at 1 second.
        if (useNormalizedTime) {
            float realTime = time * animationClip.length;
            targetGameObject.SampleAnimation(animationClip, realTime);
        } else {
            targetGameObject.SampleAnimation(animationClip, time);
        }
    }
}
