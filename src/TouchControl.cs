/*
 * Turns Unity touch input, or mouse and keys through UpdateKeyboard, into per-frame drag, swipe
 * and tap results confined to a screen rectangle in normalized 0..1 coordinates. Update must run
 * once per frame before the public fields are read. UpdateTouch clears them first, so each swipe
 * or tap is visible for one frame only. One drag finger and one swipe finger are tracked by
 * fingerId, with -1 meaning none.
 */
using UnityEngine;

public class TouchControl {
	const float MIN_SWIPE_DISTANCE = 0.002f;

	public Drag dragStatus;
	public Swipe swipe;
	public Tap tap;
	public Vector2 dragDelta = Vector2.zero;
	
	public enum    Drag { NOT_DRAGGING = 0, STARTED = 1, DRAGGING = 2,  ENDED = 3 }
	public enum    Swipe {  NONE = 0, LEFT = 1, RIGHT = 2, UP = 3 }
	public enum    Tap { NONE = 0, LEFT = 1, RIGHT = 2 }

	Vector2        _swipePosition;
	Vector2        _dragStartPosition;
	int            _dragID = -1;
	int            _swipeID = -1;
	/// <summary>
	/// Normalized screen area; positions are divided by screen size before Contains is tested.
	/// </summary>
	Rect 		   _area;

    public TouchControl(Rect pScreenRect) {
		_area = pScreenRect;
    }

    public void Update() {
		UpdateTouch();
	}

	Vector2 ScreenNormalize(Vector2 pInput)
	{
		return new Vector2(pInput.x / Screen.width,  pInput.y / Screen.height);
	}
    public void UpdateKeyboard() {
		// Outside the area, the previous results are left untouched rather than cleared.
		if (!_area.Contains(ScreenNormalize(Input.mousePosition))) { return; }

		dragStatus = Drag.NOT_DRAGGING;
		tap = Tap.NONE;
		swipe = Swipe.NONE;
		dragDelta = Vector2.zero;

		if (Input.GetMouseButtonDown(0) && _dragID == -1) {
			dragStatus = Drag.STARTED;
			_dragStartPosition = ScreenNormalize(Input.mousePosition.XY());
			dragDelta = Vector3.zero;
			// -2 marks a mouse drag, distinct from any touch fingerId and from -1.
			_dragID = -2;
		}
		else if (_dragID != -1) {
			dragStatus = Drag.DRAGGING;
			dragDelta = (ScreenNormalize(Input.mousePosition.XY()) - _dragStartPosition);
			if (Input.GetMouseButtonUp(0)) {
				dragStatus = Drag.ENDED;
				_dragID = -1;
				dragDelta = _dragStartPosition = Vector2.zero;
			}
		}



		if (Input.GetKeyDown(KeyCode.D)) { tap = Tap.RIGHT; }
		if (Input.GetKeyDown(KeyCode.A)) { tap = Tap.LEFT; }

		if (Input.GetKeyDown(KeyCode.Q)) { swipe = Swipe.LEFT; }
		if (Input.GetKeyDown(KeyCode.E)) { swipe = Swipe.RIGHT; }
		if (Input.GetKeyDown(KeyCode.W)) { swipe = Swipe.UP; }
    }

	public void UpdateTouch()
	{
		swipe = Swipe.NONE;
		tap = Tap.NONE;
		dragStatus = Drag.NOT_DRAGGING;
		dragDelta = Vector2.zero;

		foreach (Touch touch in Input.touches) {
			Vector2 fingerPos = ScreenNormalize(touch.position);
			
			// A finger lifted outside the area still ends its drag and swipe.
			if (!_area.Contains(fingerPos) && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) { continue; }
			
			if (touch.phase == TouchPhase.Began && _dragID == -1) {
				dragStatus = Drag.STARTED;
				_dragID = touch.fingerId;
				_dragStartPosition = fingerPos;
			}
			else if (touch.fingerId == _dragID) {
				if (touch.phase == TouchPhase.Moved) {
					// Drag delta is measured from the start position, not from the last frame.
					dragDelta = fingerPos - _dragStartPosition;
					dragStatus = Drag.DRAGGING;
				}
				else if (touch.phase == TouchPhase.Ended ||
				         touch.phase == TouchPhase.Canceled) {
					_dragID = -1;
					_dragStartPosition = dragDelta = Vector2.zero;
					dragStatus = Drag.ENDED;
				}
			}
			
			if (touch.phase == TouchPhase.Began && _swipeID == -1) {
				_swipeID = touch.fingerId;
				// Subtracting this frame's movement puts the swipe origin where the finger was
				// before it started moving.
				_swipePosition = fingerPos - ScreenNormalize(touch.deltaPosition);
			} 
			
			if (touch.fingerId == _swipeID) {
				Vector2 swipeDelta = fingerPos - _swipePosition;
				if (touch.phase == TouchPhase.Ended ||
				             touch.phase == TouchPhase.Canceled) {
					
					_swipeID = -1;
					swipe = Swipe.NONE;
					// A touch that ends before a swipe fires counts as a tap, on whichever half of
					// the screen it was lifted.
					tap = touch.position.x < Screen.width * 0.5f? Tap.LEFT : Tap.RIGHT;
				}
				else if (swipeDelta.magnitude > MIN_SWIPE_DISTANCE) {
					float dx = Vector2.Dot(swipeDelta.normalized, Vector2.right);
					// dy is absolute, so a downward swipe also reports UP. For swipeDelta (0.01,
					// -0.003), |dx| of about 0.96 beats dy of about 0.29, giving RIGHT.
					float dy = Mathf.Abs(Vector2.Dot(swipeDelta.normalized, Vector2.up));
					if (Mathf.Abs(dx) > dy) {
						if (dx > 0) {
							swipe = Swipe.RIGHT;
						} else {
							swipe = Swipe.LEFT;
						}
						// Clearing the id lets each touch swipe only once; its later end no longer
						// matches, so no tap follows.
						_swipeID = -1;
					} else {
						swipe = Swipe.UP;
						_swipeID = -1;
					}
				}
			}
		}
	}
}
