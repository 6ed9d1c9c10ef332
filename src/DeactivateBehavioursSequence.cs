/*
 * Turns listed Behaviour components off when the sequence routine runs. While activateOnRewind is
 * set, Rewind turns them back on, and Initialize and PreSequence both call it, so each playthrough
 * starts with them enabled. Length is zero and the routine ends after one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Objects/Deactivate Behaviours")]
public class DeactivateBehavioursSequence : HelloSequence {
	public UnityEngine.Behaviour[] behavioursToDeactivate;
	public bool activateOnRewind = true;

	protected override void Initialize()
	{
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind()
	{
		if(activateOnRewind){
			foreach(UnityEngine.Behaviour behaviour in behavioursToDeactivate){
				Activate(behaviour, true);
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		foreach(UnityEngine.Behaviour behaviour in behavioursToDeactivate){
			Activate(behaviour, false);
		}
		
		yield return null;
	}
	
	protected override void PostSequence(){
		
	}
	
	private void Activate(UnityEngine.Behaviour behaviour, bool activate){
		// Null entries in the array are skipped.
		if(behaviour == null) return;
		
		behaviour.enabled = activate;
	}
	
	protected override void SampleStart()
	{

	}
	
	protected override void SampleEnd()
	{
		
	}
}
