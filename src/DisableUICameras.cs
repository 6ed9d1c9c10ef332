/*
 * Turns off every NGUI UICamera found in the scene at the end of a zero-length step. Rewind,
 * called from Initialize and PreSequence, switches them back on. The routine waits one frame, and
 * PostSequence then disables them.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/NGUI/Disable UI Cameras")]
public class DisableUICameras : HelloSequence {
	
	/// <summary>
	/// Filled by Initialize through FindObjectsOfType. A UICamera created after that call is not in
	/// the array, so none of these methods touches it.
	/// </summary>
	UICamera[] uiCameras;
	
	protected override void Initialize(){
		this.uiCameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind(){
		foreach(UICamera uiCamera in this.uiCameras){
			if(uiCamera != null){
				uiCamera.enabled = true;
			}
		}
	}
	
	protected override void PreSequence(){
		Rewind();
	}
	
	protected override IEnumerator SequenceRoutine(){
		yield return null;
	}
	
	protected override void PostSequence(){
		foreach(UICamera uiCamera in this.uiCameras){
			if(uiCamera != null){
				uiCamera.enabled = false;
			}
		}
	}
	
	
	protected override void SampleStart()
	{
		foreach(UICamera uiCamera in this.uiCameras){
			if(uiCamera != null){
				uiCamera.enabled = false;
			}
		}
	}
	
	protected override void SampleEnd()
	{
		foreach(UICamera uiCamera in this.uiCameras){
			if(uiCamera != null){
				uiCamera.enabled = false;
			}
		}
	}
}
