// Replacement for NGUI (UI library): the plain components: UIPanel (alpha, clipRange), UIRoot, UICamera,
// UIButton (a disabled button takes no click), and NGUITools.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	// x, y: centre of the clipped area; z, w: its width and height.
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour { }

public class UICamera : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActiveRecursively(state);
	}
}
