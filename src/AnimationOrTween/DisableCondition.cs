namespace AnimationOrTween
{
	/// <summary>
	/// Action that should occur when the animation completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The sign matches the Direction that triggers the disable.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
