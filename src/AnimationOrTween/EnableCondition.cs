namespace AnimationOrTween
{
	/// <summary>
	/// Action to carry out when the target game object is not active.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Used when the target object is inactive.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
