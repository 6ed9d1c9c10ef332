using UnityEngine;

/// <summary>
/// One entry of a SwipeMenu's grid. index is the entry's position in the screen's data list, set in the scene.
/// A click on the entry (NGUI's OnClick message) is handed to its menu. Reset, Show and Hide scale the entry
/// out and in around the screen's own show and hide.
/// </summary>
public class SwipeMenuItem : MonoBehaviour
{
	private const float SHOW_DURATION = 0.34f;

	public int index;

	/// <summary>
	/// The scale the entry has in the scene, which Show grows it back to.
	/// </summary>
	private Vector3 _scale;

	void Awake()
	{
		_scale = transform.localScale;
	}

	/// <summary>
	/// Puts the entry in its pre-show pose, scaled to nothing, for Show to grow it from.
	/// </summary>
	public void Reset()
	{
		transform.localScale = Vector3.zero;
	}

	public void Show()
	{
		TweenScale.Begin( gameObject, SHOW_DURATION, _scale );
	}

	public void Hide()
	{
		TweenScale.Begin( gameObject, SHOW_DURATION, Vector3.zero );
	}

	void OnClick()
	{
		transform.GetComponentInParents<SwipeMenu>().ItemClicked( this );
	}
}
