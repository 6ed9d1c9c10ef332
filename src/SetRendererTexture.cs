/*
 * Swaps a texture property on a Renderer's material. Initialize remembers the texture already
 * there, and the routine sets the new one. Rewind and SampleStart put the remembered texture back,
 * while SampleEnd applies the new one.
 */
using System.Collections;

[UnityEngine.AddComponentMenu("Example Studio/Sequencer/Manipulators/Renderers/Set Texture")]
public class SetRendererTexture : HelloSequence
{
	private UnityEngine.Texture initialTexture;
	
	public UnityEngine.Renderer targetRenderer;
	
	public bool sharedMaterial;
	public UnityEngine.Texture texture;
	public string propertyName = "_MainTex";
	
	protected override void Initialize()
	{
		this.initialTexture = this.targetTexture;
	}
	
	public override void Rewind()
	{
		this.targetTexture = this.initialTexture;
	}
	
	protected override void PreSequence()
	{
		
	}
	
	protected override IEnumerator SequenceRoutine()
	{
		this.targetTexture = this.texture;
		
		yield return null;
	}
	
	protected override void PostSequence()
	{
		
	}
	
	protected override void CancelSequence()
	{
		
	}
	
	/// <summary>
	/// Reads and writes propertyName on either the shared material or the renderer's own instance.
	/// sharedMaterial is checked on every access, so Initialize and Rewind must see the same flag
	/// to restore the texture on the material it was read from.
	/// </summary>
	private UnityEngine.Texture targetTexture
	{
		get
		{
			if(this.sharedMaterial){
				return this.targetRenderer.sharedMaterial.GetTexture(this.propertyName);
			}else{
				return this.targetRenderer.material.GetTexture(this.propertyName);
			}
		}
		
		set
		{
			if(this.sharedMaterial){
				this.targetRenderer.sharedMaterial.SetTexture(this.propertyName, value);
			}else{
				this.targetRenderer.material.SetTexture(this.propertyName, value);
			}
		}
	}
	
	protected override void SampleStart()
	{
		targetTexture = initialTexture;
	}
	
	protected override void SampleEnd()
	{
		targetTexture = texture;
	}
}
