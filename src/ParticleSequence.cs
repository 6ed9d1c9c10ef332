/*
 * Plays a ParticleSystem as a step whose length is the system's duration. Rewind stops and clears
 * the system and deactivates its GameObject, and PreSequence reactivates it. The routine starts
 * playback and, when waitForEffectToFinish is set, waits frame by frame until IsAlive(true)
 * reports no live particles, children included.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Play/Particles")]
public class ParticleSequence : HelloSequence
{	
	public ParticleSystem targetParticleSystem;
	public bool waitForEffectToFinish = true;
	
	protected override void Initialize()
	{
		this.length = targetParticleSystem.duration;
	}
	
	public override void Rewind()
	{
		this.targetParticleSystem.Stop(true);
		this.targetParticleSystem.Clear();
		this.targetParticleSystem.gameObject.active = false;
	}
	
	protected override void PreSequence()
	{
		this.targetParticleSystem.gameObject.active = true;
	}
	
	protected override IEnumerator SequenceRoutine()
	{
		targetParticleSystem.Play();
		
		if(this.waitForEffectToFinish){
			while(targetParticleSystem.IsAlive(true)){
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	protected override void PostSequence()
	{
		// Without waitForEffectToFinish, this method and CancelSequence leave the system active
		// and playing.
		if(this.waitForEffectToFinish){
			this.targetParticleSystem.Clear();
			this.targetParticleSystem.gameObject.active = false;
		}
	}
	
	protected override void CancelSequence()
	{
		if(this.waitForEffectToFinish){
			this.targetParticleSystem.Stop();
			this.targetParticleSystem.Clear();
			this.targetParticleSystem.gameObject.active = false;
		}
	}
	
	protected override void SampleStart()
	{
		Rewind();
	}
	
	protected override void SampleEnd()
	{
		Rewind();
	}
}
