using UnityEngine;

/// <summary>
/// On Android the object is turned off in Awake, Start and OnEnable, so re-enabling it switches it
/// straight back off. On other platforms it stays as it is.
/// </summary>
public class IfAndroidDisable : MonoBehaviour {
#if UNITY_ANDROID
    void  Awake (){
		gameObject.SetActiveRecursively(false);
	}
	
	void  Start (){
		gameObject.SetActiveRecursively(false);
	}
	
	void  OnEnable (){
		gameObject.SetActiveRecursively(false);
	}
#endif
}
