/*
 * Plays an AudioSource's clip as a step whose length is the clip length. PreSequence picks a
 * random volume, pitch and pan from the three ranges. The routine starts playback and loops while
 * the clip plays or the step is paused. Pause pauses or resumes the source before passing the
 * state to the base class.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Play/Sound")]
public class SoundSequence : HelloSequence {

	// target audio source
	public AudioSource targetAudioSource;
	
    public Range randomVolumeRange = new Range(1f, 1f);
    public Range randomPitchRange = new Range(1f, 1f);
    public Range randomPanRange = new Range(0f, 0f);
    
    protected override void Initialize()
	{
		// With no source or clip, Initialize warns and returns early, leaving length unset.
		if(targetAudioSource == null || targetAudioSource.clip == null){
			Debug.LogWarning(string.Format("AudioSource or clip missing on SoundSequence {0}.", transform.FullName()));
			return;
		}
		
		this.length = targetAudioSource.clip.length;
		
		if(targetAudioSource.playOnAwake){
			Debug.LogWarning(string.Format("AudioSource on SoundSequence {0} is playing on awake.", transform.FullName()));
		}
		
		if(targetAudioSource.loop){
			Debug.LogWarning(string.Format("AudioSource on SoundSequence {0} is looping.", transform.FullName()));
		}
	}
	
	public override void Rewind()
	{
		
	}

	protected override void PreSequence()
	{
		targetAudioSource.volume = UnityEngine.Random.Range(randomVolumeRange.min, randomVolumeRange.max);
		targetAudioSource.pitch = UnityEngine.Random.Range(randomPitchRange.min, randomPitchRange.max);
		targetAudioSource.pan = UnityEngine.Random.Range(randomPanRange.min, randomPanRange.max);
	}
	
	protected override IEnumerator SequenceRoutine()
	{	
		targetAudioSource.Play();
		
		// Checking isPaused keeps the routine alive while the source is paused, because isPlaying
		// is false then.
		while(targetAudioSource.isPlaying || isPaused){
			yield return null;
		}
	}
	
	public override void Pause (bool state)
	{
		if ( state ) {
			targetAudioSource.Pause();
		} else if(targetAudioSource.time > 0 && targetAudioSource.time < targetAudioSource.clip.length){
			targetAudioSource.Play();
		}
		
		base.Pause(state);
	}
	
	protected override void PostSequence()
	{
		
	}

	protected override void CancelSequence()
	{
		targetAudioSource.Stop();
	}

	
    [Serializable]
    public class Range
    {
        public float min;
        public float max;

        public Range(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
