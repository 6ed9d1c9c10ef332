/*
 * Starts one ParticleSystem playing when the sequence routine runs and ends after one frame
 * without waiting for it. Rewind and the other overrides are empty.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Particle Systems/Play Particle System")]
public class PlayParticleSystemSequence : HelloSequence {
	
	public ParticleSystem particleSystemTarget;
	
	protected override void Initialize()
	{
	}
	
	public override void Rewind()
	{
	}
	
	protected override void PreSequence()
	{
	}
	
	protected override IEnumerator SequenceRoutine()
	{
		particleSystemTarget.Play();
		
		yield return null;
	}
	
	protected override void PostSequence()
	{
	}
}
