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
}
