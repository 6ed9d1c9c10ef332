/*
 * Plays one named clip on an Animation component as a step whose length is that clip's length.
 * PreSequence starts the clip, and the routine loops while it plays, holding its speed at 0
 * whenever isPaused is set. PostSequence and CancelSequence stop it.
 */
using UnityEngine;

using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Play/Animation")]
public class AnimationSequence : HelloSequence{
	
	public Animation animation;
	public string animationId;
	
	protected override void Initialize(){
		this.length = animation[animationId].length;
	}
	
	public override void Rewind(){

	}
	
	protected override void PreSequence(){
		animation.Play(animationId);
	}
	
	protected override IEnumerator SequenceRoutine(){
		while(animation.IsPlaying(animationId)){
			if(isPaused){
				animation[animationId].speed = 0;
			}else{
				animation[animationId].speed = 1;
			}
			yield return null;
		}
	}
	
	protected override void PostSequence(){
		animation.Stop(animationId);
	}
	
	protected override void CancelSequence(){
		animation.Stop(animationId);
	}
	
	protected override void SampleStart()
	{
		this.animation.Play(this.animationId);
		// Each sample poses the object at the clip's first or last frame. The state is enabled
		// only long enough for Sample to apply normalizedTime 0 or 1, then disabled and stopped.
		this.animation[this.animationId].normalizedTime = 0;
		this.animation[this.animationId].enabled = true;
		
		this.animation.Sample();
		
		this.animation[this.animationId].enabled = false;
		this.animation.Stop(this.animationId);
	}
	
	protected override void SampleEnd()
	{
		this.animation.Play(this.animationId);
		this.animation[this.animationId].normalizedTime = 1.0f;
		this.animation[this.animationId].enabled = true;
		
		this.animation.Sample();
		
		this.animation[this.animationId].enabled = false;
		this.animation.Stop(this.animationId);
	}
}
