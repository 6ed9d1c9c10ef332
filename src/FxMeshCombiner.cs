/*
 * At startup, merges every child mesh into one mesh on this object, baking in each child's world
 * matrix, and hides the source objects.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class FxMeshCombiner : MonoBehaviour
{
	
	// Use this for initialization
	private void Start ()
	{
		var meshFilters = GetComponentsInChildren<MeshFilter>();
		var combine = new CombineInstance[meshFilters.Length];
		for(var i = 0; i < meshFilters.Length; i++) {
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.active = false;
		}
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		// GetComponentsInChildren also returns this object's own filter, so the loop switched this
		// object off too.
		transform.gameObject.active = true;
	}

}
