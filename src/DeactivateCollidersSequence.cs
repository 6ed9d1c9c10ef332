/*
 * Disables the listed Colliders when the sequence routine runs. While activateOnRewind is set,
 * Rewind re-enables them, and Initialize and PreSequence both call it, so each run starts with the
 * colliders on. Length is zero and the routine ends after one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Objects/Deactivate Colliders")]
public class DeactivateCollidersSequence : HelloSequence {
	public UnityEngine.Collider[] itemsToDeactivate;
	public bool activateOnRewind = true;

	protected override void Initialize()
	{
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind()
	{
		if(activateOnRewind){
			foreach(var item in itemsToDeactivate){
				Activate(item, true);
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		foreach(var item in itemsToDeactivate){
			Activate(item, false);
		}
		
		yield return null;
	}
	
	protected override void PostSequence(){
		
	}
	
	private void Activate(Collider item, bool activate)
	{
		// Empty slots in itemsToDeactivate are ignored.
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
