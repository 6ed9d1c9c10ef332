/*
 * Lists the two ways an audio effect plays: once, or looping.
 */
using UnityEngine;




public enum AudioEffectPlayMode {
    OneShot,
    Loop
} //enum
