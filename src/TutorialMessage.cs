/*
 * Pairs the text of a tutorial message with a float duration.
 */
using UnityEngine;




public struct TutorialMessage{
    public string message;
    public float duration;
}
