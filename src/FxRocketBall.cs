/*
 * Drives a shared shader effect through static spread, speed and alpha values that any instance or
 * other code can change; each instance randomizes its mesh UVs once and pushes the statics to its
 * material every frame.
 */
using UnityEngine;

public class FxRocketBall : MonoBehaviour
{
	public const float SPREAD_BASE = 6f;
	public const float SPEED_BASE = 5f;
	public static bool Override = false;
	public static float Spread = SPREAD_BASE;
	public static float Speed = SPEED_BASE;
	public static float Alpha = 1f;
	
	public static void OverrideSPREAD(float spread, float speed)
	{
		// Only a wider spread is taken; with Spread at 6, a call with 4 changes nothing.
		if( spread > Spread )
		{
			Override = true;
			Spread = spread;
			Speed = speed;
		}
	}
		
	// Use this for initialization
	void Start ()
	{
		Modify();
		Alpha = 1f;
		Override = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		renderer.material.SetFloat("_Spread", Spread);
		renderer.material.SetFloat("_Time8", Time.time * Speed);
		renderer.material.SetFloat("_Alpha", Alpha);
	}
	
	void Modify()
	{
		var mesh = GetComponent<MeshFilter>().mesh;
		Vector2[] uvs = new Vector2[mesh.vertexCount];
		for(int i = 0; i < uvs.Length; i++)
		{
			// Random per-vertex values go into the UV channel for the material to read.
			uvs[i].y = Random.Range(1f,4f);
			uvs[i].x = Random.Range(0f,1f);
		}

		mesh.uv = uvs;		
	}
}
