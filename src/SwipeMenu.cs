using System;
using UnityEngine;

/// <summary>
/// A row of SwipeMenuItems under a UIGrid, moved item by item. A swipe steps the focus to the next or previous
/// item and slides the menu so the focused item sits where the first one started; a click on the focused item
/// selects it, a click on another item focuses that one. While input is disabled swipes and clicks are ignored.
/// </summary>
public class SwipeMenu : MonoBehaviour
{
	/// <summary>
	/// Share of the screen a finger must travel along the row for one step.
	/// </summary>
	private const float MIN_SWIPE_DISTANCE 	= 0.05f;
	private const float SCROLL_DURATION 	= 0.34f;

	public event Action<SwipeMenuItem> OnItemSelect;
	public event Action<SwipeMenuItem> OnItemFocus;

	private EasyAnimate _animate = new EasyAnimate();
	private bool _inputEnabled;
	private int _focusedIndex;
	/// <summary>
	/// -1 while no finger is followed.
	/// </summary>
	private int _touchID = -1;
	private Vector2 _touchStart;
	private Vector3 _startPosition;
	private bool _hasStartPosition;

	/// <summary>
	/// The menu's resting place with the first item in focus, taken the first time it is needed.
	/// </summary>
	private Vector3 startPosition
	{
		get
		{
			if( !_hasStartPosition )
			{
				_startPosition = transform.localPosition;
				_hasStartPosition = true;
			}
			return _startPosition;
		}
	}

	private SwipeMenuItem[] items
	{
		get { return GetComponentInChildren<UIGrid>().GetComponentsInChildren<SwipeMenuItem>(); }
	}

	/// <summary>
	/// Scrolls straight back to the first item, dropping any slide still running.
	/// </summary>
	public void Reset()
	{
		_animate.Clear();
		_touchID = -1;
		_focusedIndex = 0;
		transform.localPosition = startPosition;
	}

	/// <summary>
	/// The focused item is announced again so a screen that just subscribed shows it.
	/// </summary>
	public void EnableInput()
	{
		_inputEnabled = true;
		SwipeMenuItem[] list = items;
		if( _focusedIndex < list.Length && OnItemFocus != null ) OnItemFocus( list[ _focusedIndex ] );
	}

	public void DisableInput()
	{
		_inputEnabled = false;
		_touchID = -1;
	}

	/// <summary>
	/// Called by an item when it is clicked.
	/// </summary>
	public void ItemClicked( SwipeMenuItem pItem )
	{
		if( !_inputEnabled ) return;

		int index = Array.IndexOf( items, pItem );
		if( index == _focusedIndex )
		{
			if( OnItemSelect != null ) OnItemSelect( pItem );
		}
		else if( index >= 0 )
		{
			Focus( index );
		}
	}

	void Update()
	{
		_animate.Update();
		if( !_inputEnabled ) return;

		foreach( Touch touch in Input.touches )
		{
			if( touch.phase == TouchPhase.Began && _touchID == -1 )
			{
				_touchID = touch.fingerId;
				_touchStart = touch.position;
			}
			else if( touch.fingerId == _touchID )
			{
				// One gesture gives one step; the finger must lift and touch again to step anew.
				if( Swipe( touch.position - _touchStart ) || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
				{
					_touchID = -1;
				}
			}
		}
	}

	/// <summary>
	/// Steps the focus when the finger has moved far enough along the row: against the direction in which the
	/// items follow each other brings the next one in, as the row follows the finger.
	/// </summary>
	private bool Swipe( Vector2 pDelta )
	{
		SwipeMenuItem[] list = items;
		if( list.Length < 2 ) return false;

		Vector3 row = ( list[1].transform.localPosition - list[0].transform.localPosition ).normalized;
		float along = pDelta.x / Screen.width * row.x + pDelta.y / Screen.height * row.y;
		if( Mathf.Abs( along ) < MIN_SWIPE_DISTANCE ) return false;

		int index = Mathf.Clamp( _focusedIndex + ( along < 0 ? 1 : -1 ), 0, list.Length - 1 );
		if( index != _focusedIndex ) Focus( index );
		return true;
	}

	private void Focus( int pIndex )
	{
		SwipeMenuItem[] list = items;
		_focusedIndex = pIndex;
		_animate.TranslateLocalTo( transform, startPosition - ( list[ pIndex ].transform.localPosition - list[0].transform.localPosition ), SCROLL_DURATION, Easing.EaseOutExpo );
		GameObject menuAudio = GameObject.Find( "MenuAudio" );
		if( menuAudio != null ) menuAudio.GetComponent<MenuAudio>().Play( MenuAudio.Effects.SWIPE );
		if( OnItemFocus != null ) OnItemFocus( list[ pIndex ] );
	}
}
