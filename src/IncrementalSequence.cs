/*
 * Plays just one child per trigger, stepping through the children in name order across calls. It
 * goes back to the first child when triggered again after more than restartInterval seconds of
 * scaled time. Progress is shared by every instance with the same id through a static table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Flow/Incremental")]
public class IncrementalSequence : HelloSequence
{
    public string id;
    public float restartInterval = 1.0f;

    private static Dictionary<string, SequenceInfo> sequenceInfoDictionary = new Dictionary<string, SequenceInfo>(); 

    private class SequenceInfo {
        public int index;
        public float triggerTime;
    }

    protected override void Initialize ()
    {
        chainChildSequences = false;
        if ( !sequenceInfoDictionary.ContainsKey(id)) {
            sequenceInfoDictionary.Add(id, new SequenceInfo());
        }
    }

    public override void Rewind ()
    {}

    protected override void PreSequence ()
    {
        var sequenceInfo = sequenceInfoDictionary[id];
        var triggerTime = Time.time;
        if (triggerTime - sequenceInfo.triggerTime > restartInterval) {
            sequenceInfo.index = 0;
        }

        sequenceInfo.triggerTime = triggerTime;
    }
    
    protected override IEnumerator SequenceRoutine ()
    {
        var sequenceInfo = sequenceInfoDictionary[id];
        var sequence = childSequences[sequenceInfo.index];
        // Clamped to the last index, so with three children, repeated triggers play 0, 1, 2, 2, 2.
        sequenceInfo.index = Mathf.Clamp(sequenceInfo.index + 1, 0, childSequences.Count - 1);
        yield return sequence.Play();
    }
     
    protected override void PostSequence ()
    {}
}
