using System;
using UnityEngine;

/// <summary>
/// The bar that fills toward the exclusive music mix, from 0 (empty) to 1 (unlocked). Its child "Foreground" is
/// scaled along x to the value's share of its full width in the scene. sliderReady is false while the bar animates.
/// </summary>
public class ExclusiveMixProgressBar : MonoBehaviour
{
	private const string FOREGROUND 		= "Foreground";
	private const float ANIMATION_DURATION 	= 1.3f;

	private Transform _foreground;
	private EasyAnimate _animate = new EasyAnimate();
	private float _value;
	/// <summary>
	/// The foreground's scale in the scene, which is a full bar.
	/// </summary>
	private Vector3 _fullScale;

	public bool sliderReady { get { return !_animate.IsAnimating(); } }

	void Awake()
	{
		_foreground = transform.Find( FOREGROUND );
		_fullScale = _foreground.localScale;
	}

	void Update()
	{
		_animate.Update();
	}

	/// <summary>
	/// Shows the value at once, stopping an animation still running.
	/// </summary>
	public void SetSliderValue( float pValue )
	{
		_animate.Clear();
		ShowValue( pValue );
	}

	/// <summary>
	/// Fills or empties the bar from its current value to pValue, then calls pOnComplete.
	/// </summary>
	public void AnimateSliderValue( float pValue, Action pOnComplete = null )
	{
		_animate.ValueFromTo( "slider", _value, pValue, ANIMATION_DURATION, Easing.EaseOutExpo, pOnComplete ).setter = ShowValue;
	}

	private void ShowValue( float pValue )
	{
		_value = pValue;
		_foreground.localScale = new Vector3( _fullScale.x * Mathf.Clamp01( pValue ), _fullScale.y, _fullScale.z );
	}
}
