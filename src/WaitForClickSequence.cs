using System.Collections;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Flow/Wait For Click")]
public class WaitForClickSequence : HelloSequence
{
    private bool isWaitingForClick = false;
    
    protected override IEnumerator SequenceRoutine ()
    {
        isWaitingForClick = true;
        while (isWaitingForClick) {
            // Yielding before the check means input from the frame the wait began is not counted,
            // nor a finger still held from it: only a touch that begins counts.
            yield return null;
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || System.Array.Exists(Input.touches, (t) => t.phase == TouchPhase.Began)) {
                isWaitingForClick = false;
            }
        }
    }
}
