/*
 * Holds a Mesh and, when LoadMeshData is called, copies its vertices, UVs and triangle indices
 * into hidden serialized arrays.
 */
using UnityEngine;
using System;

[Serializable]
public class GpuParticlesMesh
{
	[SerializeField]
	public Mesh mesh;
	
	[HideInInspector]
	public Vector3[] vs;
	[HideInInspector]
	public Vector2[] uv;
	[HideInInspector]
	public int[] tr;
	
	public void LoadMeshData ()
	{
		vs = this.mesh.vertices;
		uv = this.mesh.uv;
		tr = this.mesh.triangles;
	}
}
