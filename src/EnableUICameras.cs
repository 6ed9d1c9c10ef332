/*
 * Turns on every NGUI UICamera found in the scene at the end of a zero-length step. Rewind, called
 * from Initialize and PreSequence, switches them all off, the routine waits one frame, and
 * PostSequence enables them.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/NGUI/Enable UI Cameras")]
public class EnableUICameras : HelloSequence {
	
	/// <summary>
	/// Filled by Initialize through FindObjectsOfType, so only cameras that exist at that moment
	/// are switched by the other methods.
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
				uiCamera.enabled = false;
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
				uiCamera.enabled = true;
			}
		}
	}
	
	
	/// <summary>
	/// The start sample shows the cameras off, as Rewind leaves them; the end sample shows them on.
	/// </summary>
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
				uiCamera.enabled = true;
			}
		}
	}
}
