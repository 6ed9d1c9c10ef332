/*
 * Tweens a colour property on the target Renderer's material toward the to colour. It starts from
 * the value the property holds when PreSequence runs.
 */
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Color/Material Color (To)")]
public class MaterialColorToTweenSequence : TweenSequenceBase
{
	public Renderer target;
	/// <summary>
	/// Captured in PreSequence only when target is set; otherwise it keeps its previous value,
	/// which is white at first.
	/// </summary>
	private Color from = Color.white;
	public bool shared = true;
	public string propertyName = "_Color";
	public Color to = Color.white;
	
	protected override void PreSequence()
	{
		if(target != null){
			from = (shared ? this.target.renderer.sharedMaterial.GetColor(this.propertyName) : this.target.renderer.material.GetColor(this.propertyName));
		}
		
		base.PreSequence();
	}
	
	protected override void Tween(float t)
	{
		if(target == null){
			Debug.LogWarning(string.Format("Target not assigned on MaterialColorToTweenSequence {0}.", this.name));
			return;
		}
		
		float p = this.curve.Evaluate(t);
		Color c = from + (to - from) * p;
		
		// The same shared flag picks the material here and in PreSequence, so the captured start
		// colour comes from the material being written.
		if(shared){
			this.target.renderer.sharedMaterial.SetColor(this.propertyName, c);
		}else{
			this.target.renderer.material.SetColor(this.propertyName, c);
		}
	}
}
