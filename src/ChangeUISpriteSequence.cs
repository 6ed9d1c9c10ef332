/*
 * Swaps an NGUI UISprite to spriteName and resizes it with MakePixelPerfect when the sequence
 * routine runs.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/NGUI/Change UISprite")]
public class ChangeUISpriteSequence : HelloSequence {
	
	public UISprite targetUISprite;
	public string spriteName;
	
	protected override void PreSequence() {
		// do nothing...
	}
	
	protected override IEnumerator SequenceRoutine() {
		this.targetUISprite.spriteName = this.spriteName;
		this.targetUISprite.MakePixelPerfect();
		// The widget stays disabled for the one yielded frame and is enabled again after it.
		this.targetUISprite.enabled = false;
		
		// force a redraw
		yield return null;
		this.targetUISprite.enabled = true;
	}
	
	protected override void PostSequence() {
		// do nothing...
	}
}
