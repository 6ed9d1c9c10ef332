/*
 * Moves the camera between preset positions chosen with on-screen buttons, starting at the first
 * preset, and turns it toward a target every frame.
 */
using UnityEngine;

public class DebugCameraAngle : MonoBehaviour 
{
	[SerializeField]
	private Vector3[] angles;
	
	[SerializeField]
	private Transform lookAt;

	void Start()
	{
		this.transform.position = angles[0];
	}

	void Update () 
	{
		this.transform.LookAt( lookAt.position );
	}

	void OnGUI()
	{
		for(int i = 0; i < angles.Length; i++)
		{
			if ( GUILayout.Button("Camera Angle #"+i) )
				this.transform.position = angles[i];	
		}
		
	}
}
