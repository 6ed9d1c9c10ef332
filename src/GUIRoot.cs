/*
 * An empty MonoBehaviour component that holds no state and defines no Unity callbacks.
 */
using UnityEngine;
	
public class GUIRoot : MonoBehaviour {

	
}
