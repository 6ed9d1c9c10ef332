/*
 * Snaps its object to its parent's origin once, in Awake, before any Start code runs.
 */
using UnityEngine;

public class CenterGameObject : MonoBehaviour 
{
	
	void Awake () 
	{
		transform.localPosition = Vector3.zero;
	}
}
