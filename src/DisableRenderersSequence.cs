/*
 * Hides a set of Renderers at the end of a zero-length step. Rewind enables all of them and is
 * called from Initialize and PreSequence. The routine only waits one frame, and PostSequence then
 * disables them. SampleStart and SampleEnd set the same shown and hidden states without running
 * the routine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Renderers/Disable Renderers")]
public class DisableRenderersSequence : HelloSequence {
	
	public Renderer[] renderersToDisable;
	
	
	protected override void Initialize(){
		this.length = 0;
		Rewind();
	}
	
	public override void Rewind(){
		foreach(Renderer renderer in this.renderersToDisable){
			// Every loop in this class skips null entries.
			if(renderer != null){
				renderer.enabled = true;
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
		foreach(Renderer renderer in this.renderersToDisable){
			if(renderer != null){
				renderer.enabled = false;
			}
		}
	}
	
	
	protected override void SampleStart()
	{
		foreach(Renderer renderer in this.renderersToDisable){
			if(renderer != null){
				renderer.enabled = true;
			}
		}
	}
	
	protected override void SampleEnd()
	{
		foreach(Renderer renderer in this.renderersToDisable){
			if(renderer != null){
				renderer.enabled = false;
			}
		}
	}
}
