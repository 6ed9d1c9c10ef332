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
            // Yielding before the check means input from the frame the wait began is not counted.
            yield return null;
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.touches.Length > 0) {
                isWaitingForClick = false;
            }
        }
    }
}
