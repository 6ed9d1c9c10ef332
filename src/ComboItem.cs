/*
 * Drives one HUD slot: a transform whose first child sprite shows a path object's type and which
 * is moved and scaled by tweens. An item cycles READY → ACTIVE when Set assigns a path object,
 * then ACTIVE → ANIMATING on Success or Fail. When that move tween finishes, OnFeedbackFinished
 * calls Hide, which hides the sprite and returns to READY. Focus and UnFocus switch the scale
 * between SCALE_MIN and SCALE_MAX. Move tweens toward a slot position only when the target
 * changes.
 */
using System.Runtime;
using 	UnityEngine;

public class ComboItem 
{
	/// <summary>
	/// ComboItems.Update moves a READY item back to its pool, positions ACTIVE items each frame,
	/// and leaves ANIMATING items alone until their feedback tween ends.
	/// </summary>
	public enum ComboStates {
		READY,
		ANIMATING,
		ACTIVE
	}
	
	private 	const 	float 			MOVE_TIME 				= 0.15f;
	private 	const 	float 			COLOR_TIME 				= 0.15f;
	private 	const 	float 			SCALE_TIME 				= 0.15f;
	private 	const 	float 			SCALE_MIN				= .4f;
	private 	const 	float 			SCALE_MAX				= .8f;
		
	private 			Transform 		_reference 				= null;
	/// <summary>
	/// Show places the item at POSITION_OUT before Move tweens it into a slot; HideInstant uses
	/// POSITION_LEFT, one unit higher on y.
	/// </summary>
	private 	readonly Vector3 		POSITION_LEFT 			= new Vector3( 0.0f, 1201, 0.0f );
	private 	readonly Vector3 		POSITION_OUT 			= new Vector3( 0.0f, 1200, 0.0f );
	private 			UISprite 		_sprite 				= null;
	private 			PathObject 		_pathObject 			= null;
	private 			ComboStates 	_state 					= ComboStates.READY;
	private 			Vector3			_cachedPosition			= Vector3.zero;

	//TWEENS
	private 			UITweener 		_tweenPosition 			= null;
	private 			UITweener 		_tweenScale 			= null;
	
	//FOCUS
	private 			bool 			_isFocused 				= false;
	/// <summary>
	/// Last target given to Move, which is separate from _cachedPosition, so repeated calls with
	/// the same slot each frame do not restart the tween.
	/// </summary>
	private 			Vector3 		_cachePosition;
	
	public ComboItem(Transform pReference)
	{
		if(pReference == null)
			Debug.LogError("Cant Find  reference gameobject");

		_reference 					= pReference;
		_cachedPosition				= _reference.transform.position;
		// Starting at SCALE_MIN matches _isFocused being false, so the first Focus call is the one
		// that grows the item.
		_reference.transform.localScale = Vector3.one * SCALE_MIN;
		
		// GameSetupState resets the HUD while it is still hidden, so inactive children are searched too.
		_sprite 					= pReference.GetComponentsInChildren<UISprite>(true)[0];
		_sprite.enabled				= false;
		_pathObject					= null;
		
		ResetCachePosition();
	}
	
	public Vector3 position {
		get {
			return _reference.transform.localPosition;
		}
	}
	
	public string name {
		get {
			return _reference.name;
		}
	}
	
	public ComboStates state {
		get {
			return _state;
		}
		set {
			_state = value;
		}
	}
	
	public void Reset()
	{
		_reference.gameObject.SetActiveRecursively(true);
	}
	
	public void Dispose()
	{
		GameObject.Destroy(_reference.gameObject);
	}
	
	public PathObject pathObject
	{
		get {
			return _pathObject;
		}
	}
	
	public void Set(PathObject pObject) 
	{
		// SET REFERENCE		
		_pathObject = pObject;
		// A reused item may be sent to the same slot as before; resetting to POSITION_OUT makes
		// that first Move still start a tween.
		ResetCachePosition();
		
		//SHOW
		Show();
		
		// CHANGE STATE
		state = ComboStates.ACTIVE;
		
		ChangeType( PathObject.GetTypeSprite(pObject.poType) );
	}
	
	private void Show()
	{
		_reference.transform.localPosition 	= POSITION_OUT;
		
		// Does nothing unless the item is still focused from earlier use, since UnFocus is guarded
		// by _isFocused.
		UnFocus();

		_sprite.enabled = true;
	}
	
	public void HideInstant()
	{
		_reference.transform.localPosition 	= POSITION_LEFT;
	}
	
	private void Hide()
	{
		// Skips any animation and runs the end-of-feedback cleanup directly with no tween.
		OnAnimationFinished ( null );
	}
	
	public void ChangeType(string pSprite)
	{
		_sprite.spriteName =  pSprite;
	}

	//ANIMATIONS
	
	public void Success()
	{
		state = ComboStates.ANIMATING;
		
		// FOR RESETTING
		_pathObject = null;
	
		
		_tweenScale = TweenScale.Begin( _reference.gameObject, SCALE_TIME, Vector3.one * SCALE_MIN);
		
		_tweenPosition 				= TweenPosition.Begin ( _reference.gameObject, MOVE_TIME, _reference.localPosition + Vector3.down * 130  );
		// Only the position tween reports completion; the scale tween has no callback, so the item
		// reaches READY when the 130-unit downward move ends.
		_tweenPosition.onFinished   = OnFeedbackFinished;
	}
	
	public void Fail()
	{
		state = ComboStates.ANIMATING;
		
		// FOR RESETTING
		_pathObject = null;
	
		_tweenScale = TweenScale.Begin( _reference.gameObject, SCALE_TIME, Vector3.one * SCALE_MIN );
		
		_tweenPosition 				= TweenPosition.Begin ( _reference.gameObject, MOVE_TIME,  _reference.localPosition + Vector3.right * 130 );
		// Same path as Success, but the item slides 130 units right instead of down.
		_tweenPosition.onFinished	= OnFeedbackFinished;
	}
	
	public void Focus()
	{
		// Update calls Focus every frame on the front item; without this guard the scale tween
		// would restart each frame.
		if(_isFocused)
			return;
			
		_isFocused = true;
		_tweenScale = TweenScale.Begin( _reference.gameObject, SCALE_TIME, Vector3.one * SCALE_MAX );
	}
	
	public void UnFocus()
	{
		if(!_isFocused)
			return;
			
		_isFocused = false;
		_tweenScale = TweenScale.Begin( _reference.gameObject, SCALE_TIME, Vector3.one * SCALE_MIN );
	}
	
	private void ResetCachePosition()
	{
		_cachePosition = POSITION_OUT;
	}
	
	public void Move(Vector3 pPosition)
	{
		if(_cachePosition == pPosition)
			return;
		
		_cachePosition = pPosition;
		
 		_tweenPosition 				= TweenPosition.Begin ( _reference.gameObject, MOVE_TIME, _cachePosition  );
	}
	
	// HANDLE UI FEEDBACK ANIMATION FADING OUT, AND OFFSCREEN
	private void OnFeedbackFinished(UITweener tween)
	{
		Hide();
	}
	
	// HANDLE RESET/ CLEANUP OF THE ITEM
	private void OnAnimationFinished(UITweener tween)
	{
		ResetCachePosition();
		
		_sprite.enabled = false;
		// READY lets ComboItems.Update move this item back into its pool on the next pass.
		state 			= ComboStates.READY;
	}
}
