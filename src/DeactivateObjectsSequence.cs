/*
 * Deactivates the listed GameObjects during the sequence routine. While activateOnRewind is set,
 * Rewind reactivates them, and it runs from Initialize and PreSequence, so each playthrough starts
 * with them active. Length is zero and the routine yields once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Objects/Deactivate Objects")]
public class DeactivateObjectsSequence : HelloSequence {
	public GameObject[] objectsToDeactivate;
	public bool recursive = true;
	public bool activateOnRewind = true;

	protected override void Initialize()
	{
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind()
	{
		if(activateOnRewind){
			foreach(GameObject go in objectsToDeactivate){
				Activate(go, true);
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		foreach(GameObject go in objectsToDeactivate){
			Activate(go, false);
		}
		
		yield return null;
	}
	
	protected override void PostSequence(){
		
	}
	
	private void Activate(GameObject go, bool activate){
		if(go == null) return;
		
		// With recursive set, SetActiveRecursively applies the flag to the children too; otherwise
		// only the object's own active flag changes.
		if(recursive){
			go.SetActiveRecursively(activate);
		}else{
			go.active = activate;
		}
	}
	
	protected override void SampleStart()
	{

	}
	
	protected override void SampleEnd()
	{
		
	}
}
