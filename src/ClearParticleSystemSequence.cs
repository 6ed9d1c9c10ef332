/*
 * Clears one ParticleSystem's particles when the sequence routine runs, then ends after one frame.
 * Rewind and the other overrides are empty, so nothing restores the cleared particles.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Particle Systems/Clear Particle System")]
public class ClearParticleSystemSequence : HelloSequence {
	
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
		particleSystemTarget.Clear();
		
		yield return null;
	}
	
	protected override void PostSequence()
	{
	}
}
