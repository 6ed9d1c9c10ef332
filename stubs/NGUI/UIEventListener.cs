// Replacement for NGUI (UI library): UIEventListener. A click is the `OnClick` message sent to the GameObject;
// it reaches onClick unless a UIButton on that object is disabled.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		UIButton button = GetComponent<UIButton>();
		if (onClick != null && (button == null || button.isEnabled)) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}
