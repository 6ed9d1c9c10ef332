/*
 * Plays its children one after another, each starting only when the previous one has finished,
 * instead of starting them all at once. Its length and timeline offsets are the sum of the
 * children's recursive lengths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Flow/Chain")]
public class ChainSequence : HelloSequence
{
    protected override void Initialize ()
    {
        // This routine already plays the children in order, so the base class must not start them
        // all again once it ends.
        chainChildSequences = false;
        length = 0.0f;
        foreach (HelloSequence child in childSequences) {
            length += child.RecursiveLength();
        }
    }
    
    public override void Rewind ()
    {}

    protected override void PreSequence ()
    {}
        
    protected override IEnumerator SequenceRoutine ()
    {
        foreach (HelloSequence sequence in childSequences) {
            if (cancelSequence) {
                break;
            }

            yield return sequence.Play();
        }
    }
        
    protected override void PostSequence ()
    {}
        
    protected override void CancelSequence ()
    {}
    
    public override void AddSequenceToTimeline (float time, ref List<HelloSequence.Keyframe> timeline)
    {
        timeline.Add(new HelloSequence.Keyframe(time, this));
        float offsetTime = 0;
        foreach (HelloSequence child in childSequences) {
            // Each child starts where the previous one's recursive length ends: children of length
            // 1 and 2 placed at time 0 land at 0 and 1.
            child.AddSequenceToTimeline(time + offsetTime, ref timeline);
            offsetTime += child.RecursiveLength();
        }
    }
}
