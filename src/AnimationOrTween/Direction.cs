namespace AnimationOrTween
{
	/// <summary>
	/// Direction to play the animation in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction; zero flips it.
		/// </summary>
		Reverse = -1,
		Toggle	= 0,
		Forward = 1,
	}
}
