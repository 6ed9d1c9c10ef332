/*
 * Holds playback until StopWaitingForMessage receives a string equal to message. Because that
 * method is private, it is reached by name, as through Unity's SendMessage.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Flow/Wait For Message")]
public class WaitForMessageSequence : HelloSequence
{
    public string message = string.Empty;
    
    private bool isWaitingForMessage = false;

    protected override IEnumerator SequenceRoutine ()
    {
        // A matching message that arrived before playback started is not remembered.
        isWaitingForMessage = true;
        while (isWaitingForMessage) {
            yield return null;
        }
    }
    
    private void StopWaitingForMessage (string message)
    {
        if ( message == this.message) {
            isWaitingForMessage = false;
        }
    }
}
