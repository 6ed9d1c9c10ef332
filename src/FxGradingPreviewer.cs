/*
 * Applies a Y-axis gradient to this object's mesh at start, then advances FxMaterialManager by the
 * frame time on every frame.
 */
using UnityEngine;

public class FxGradingPreviewer : MonoBehaviour 
{
	private float stripe;
	
	void Start () 
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		
		FxMaterialManager.SetYAxisGradient( mf.mesh, stripe );
	}
	
	
	void Update () 
	{
		FxMaterialManager.Update( Time.deltaTime );
	}
}
