namespace AnimationOrTween
{
	/// <summary>
	/// Trigger conditions used to determine when to play or stop the animation.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True and False variants fire only on that state of the event.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
