namespace AnimationOrTween
{
	/// <summary>
	/// Simple enum used to reverse animation direction.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction, and Toggle (0) has no fixed direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Different enable() conditions when explicit direction is given.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// Different disable() conditions.
	/// </summary>

	[DoNotObfuscateNGUI]
	public enum DisableCondition
	{
		/// <summary>
		/// Each sign matches the Direction sign that triggers the disable, and 0 never disables.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
