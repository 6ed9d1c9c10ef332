/*
 * Activates the listed GameObjects during the sequence routine. While deactivateOnRewind is set,
 * Rewind deactivates them, and it runs from Initialize and PreSequence, so each playthrough starts
 * with them inactive. Length is zero and the routine yields once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Objects/Activate Objects")]
public class ActivateObjectsSequence : HelloSequence {
	public GameObject[] objectsToActivate;
	public bool recursive = true;
	public bool deactivateOnRewind = true;

	protected override void Initialize()
	{
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind()
	{
		if(deactivateOnRewind){
			foreach(GameObject go in objectsToActivate){
				Activate(go, false);
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		foreach(GameObject go in objectsToActivate){
			Activate(go, true);
		}
		
		yield return null;
	}
	
	protected override void PostSequence(){
		
	}
	
	private void Activate(GameObject go, bool activate){
		if(go == null) return;
		
		// With recursive set, SetActiveRecursively gives the children the same flag; otherwise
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
