/*
 * Plays menu sounds: channel1 plays one-shot effects, and channel2 holds music that StartMusic and
 * StopMusic switch on and off, with no effect when it is already in that state. The required
 * AudioListener can be turned off and on.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class MenuAudio : MonoBehaviour
{
	public enum Effects
	{
		BUY,
		EQUIP,
		SWIPE,
		CLICK,
	}

	public AudioClip[] sources;
	
	public AudioSource channel1;
	public AudioSource channel2;
	
	public void DisableAudioListener()
	{
		var listener = this.GetComponent<AudioListener>();
		listener.enabled = false;
	}
	
	public void EnableAudioListener()
	{
		var listener = this.GetComponent<AudioListener>();
		listener.enabled = true;
	}
	
	public void StartMusic()
	{
		if (!channel2.isPlaying)
			channel2.Play();
	}
	
	public void StopMusic()
	{
		if (channel2.isPlaying)
			channel2.Stop();
	}


	public void Play(Effects pEffect)
	{
		// Clips are looked up by enum value, so sources must list BUY, EQUIP, SWIPE and CLICK in
		// that order.
		channel1.PlayOneShot(sources[(int)pEffect]);
	}	
}
