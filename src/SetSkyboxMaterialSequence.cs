/*
 * Replaces the scene skybox material when the sequence routine runs, and SampleEnd applies the
 * same material. Rewind and SampleStart are empty, so the previous skybox is neither stored nor
 * restored.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Example Studio/Sequencer/Manipulators/Set Skybox Material")]
public class SetSkyboxMaterialSequence : HelloSequence
{
	public Material skyboxMaterial;
	
	protected override void Initialize()
	{
		this.length = 0;
	}
	
	public override void Rewind()
	{

	}
	
	protected override void PreSequence()
	{
		
	}
	
	protected override IEnumerator SequenceRoutine()
	{
		RenderSettings.skybox = skyboxMaterial;
		
		yield return null;
	}
	
	protected override void PostSequence()
	{
	}
	
	protected override void CancelSequence()
	{
		
	}
	
	protected override void SampleStart()
	{
	}
	
	protected override void SampleEnd()
	{
		RenderSettings.skybox = skyboxMaterial;
	}
}
