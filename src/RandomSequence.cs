/*
 * Plays a single child picked uniformly at random on each run; the integer Random.Range excludes
 * its upper bound, so any index from 0 to Count - 1 can come up.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Flow/Random")]
public class RandomSequence : HelloSequence
{
    protected override void Initialize ()
    {
        chainChildSequences = false;
    }
    
    public override void Rewind ()
    {}

    protected override void PreSequence ()
    {}
        
    protected override IEnumerator SequenceRoutine ()
    {
        yield return  childSequences[Random.Range(0, childSequences.Count)].Play();
    }
        
    protected override void PostSequence ()
    {}
}
