/*
 * Blends a colour property on a Renderer's material from the from colour to the to colour by the
 * curve value at t. When no target is assigned, it warns and skips the frame.
 */
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Color/Material Color (From To)")]
public class MaterialColorFromToTweenSequence : TweenSequenceBase
{
	public bool shared;
	public Renderer target;
	public string propertyName = "_Color";
	public Color from = Color.white;
	public Color to = Color.white;
	
	protected override void Tween(float t)
	{
		if(target == null){
			Debug.LogWarning(string.Format("Target not assigned on MaterialColorFromToTweenSequence {0}.", this.name));
			return;
		}
		
		float p = this.curve.Evaluate(t);
		Color c = from + (to - from) * p;
		
		// sharedMaterial is the asset other renderers also use, while Renderer.material gives this
		// renderer its own instance.
		if(shared){
			this.target.sharedMaterial.SetColor(this.propertyName, c);
		}else{
			this.target.material.SetColor(this.propertyName, c);
		}
	}
}
