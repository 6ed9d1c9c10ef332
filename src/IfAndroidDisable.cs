using UnityEngine;

/// <summary>
/// The object is turned off in Awake, Start and OnEnable, so re-enabling it switches it straight
/// back off.
/// </summary>
public class IfAndroidDisable : MonoBehaviour {
    void  Awake (){
		gameObject.SetActiveRecursively(false);
	}
	
	void  Start (){
		gameObject.SetActiveRecursively(false);
	}
	
	void  OnEnable (){
		gameObject.SetActiveRecursively(false);
	}
}
