/*
 * Sets the layer of animationClip's state in targetAnimation, looked up by the clip's name, and
 * takes no time. Playing, start sampling and end sampling all apply the same layer.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Manipulators/Animation/Set Animation Layer")]
public class SetAnimationLayer : HelloSequence
{
    public Animation targetAnimation;
    public AnimationClip animationClip;
    public int layer;
    
    protected override void Initialize ()
    {
        length = 0.0f;
        Rewind();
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
        targetAnimation[animationClip.name].layer = layer;
    }
}
