using UnityEngine;

/// <summary>
/// Also runs in the editor; both flags are set from the Inspector.
/// </summary>
[ExecuteInEditMode]
public class NormalDebug : MonoBehaviour 
{
	[SerializeField]
	private bool showNormals = true;
	
	[SerializeField]
	private bool showMeshBounds = true;

	const float NORMAL_LENGTH = 0.1f;

	/// <summary>
	/// Sent by the editor's scene view: draws each vertex normal of the MeshFilter's mesh as a short line in world
	/// space, and the mesh bounds as a wire box.
	/// </summary>
	void OnDrawGizmos()
	{
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		if (showNormals)
		{
			Vector3[] vertices = mesh.vertices;
			Vector3[] normals = mesh.normals;
			Gizmos.color = Color.cyan;
			for (int i = 0; i < vertices.Length; i++)
			{
				Vector3 from = transform.TransformPoint(vertices[i]);
				Gizmos.DrawLine(from, from + transform.TransformDirection(normals[i]) * NORMAL_LENGTH);
			}
		}
		if (showMeshBounds)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube(transform.TransformPoint(mesh.bounds.center), Vector3.Scale(mesh.bounds.size, transform.lossyScale));
		}
		Gizmos.color = Color.white;
	}
}
