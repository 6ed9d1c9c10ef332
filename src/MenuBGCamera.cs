/*
 * Orbits the camera around the world's vertical axis through the origin at 20 degrees per second
 * while it faces lookAt.
 */
using UnityEngine;

public class MenuBGCamera : MonoBehaviour {

	[SerializeField]
	private Transform lookAt;
	
	void Update () {
	
		this.transform.RotateAround(
			Vector3.zero,
			Vector3.up,
			20 * Time.deltaTime
		);
		
		this.transform.LookAt( lookAt );
	
	}
}
