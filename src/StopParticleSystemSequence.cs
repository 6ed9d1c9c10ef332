/*
 * Calls Stop on one ParticleSystem when the sequence routine runs, then ends after one frame.
 * Rewind and the other overrides are empty, so nothing restarts it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Particle Systems/Stop Particle System")]
public class StopParticleSystemSequence : HelloSequence {
	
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
		particleSystemTarget.Stop();
		
		yield return null;
	}
	
	protected override void PostSequence()
	{
	}
}
