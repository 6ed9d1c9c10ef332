/*
 * Turns a list of Behaviour components on when the sequence routine runs. While deactivateOnRewind
 * is set, Rewind turns them off again, and Initialize and PreSequence both call Rewind, so each
 * playthrough starts with them disabled. Length is zero and the routine ends after one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Objects/Activate Behaviours")]
public class ActivateBehavioursSequence : HelloSequence {
	public UnityEngine.Behaviour[] behavioursToActivate;
	public bool deactivateOnRewind = true;

	protected override void Initialize()
	{
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind()
	{
		if(deactivateOnRewind){
			foreach(UnityEngine.Behaviour behaviour in behavioursToActivate){
				Activate(behaviour, false);
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		foreach(UnityEngine.Behaviour behaviour in behavioursToActivate){
			Activate(behaviour, true);
		}
		
		yield return null;
	}
	
	protected override void PostSequence(){
		
	}
	
	/// <summary>
	/// Null entries in the array are skipped rather than dereferenced.
	/// </summary>
	private void Activate(UnityEngine.Behaviour behaviour, bool activate){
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
