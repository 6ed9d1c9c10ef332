/*
 * Enables each listed Collider when the sequence routine runs. While deactivateOnRewind is set,
 * Rewind disables them again, and both Initialize and PreSequence call it, so every run starts
 * with the colliders off. Length is zero and the routine ends after one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Objects/Activate Colliders")]
public class ActivateCollidersSequence : HelloSequence {
	public Collider[] itemsToActivate;
	public bool deactivateOnRewind = true;

	protected override void Initialize()
	{
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind()
	{
		if(deactivateOnRewind){
			foreach(var item in itemsToActivate){
				Activate(item, false);
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		foreach(var item in itemsToActivate){
			Activate(item, true);
		}
		
		yield return null;
	}
	
	protected override void PostSequence(){
		
	}
	
	private void Activate(Collider item, bool activate)
	{
		// Empty slots in itemsToActivate are ignored.
		if(item == null) return;
		
		item.enabled = activate;
	}
	
	protected override void SampleStart()
	{

	}
	
	protected override void SampleEnd()
	{
		
	}
}
