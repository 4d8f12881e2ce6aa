namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Where popups are shown on the screen.
	/// </summary>
	public enum Gravity
	{
		/// <summary>
		/// Values are explicit and not 0-based; default(Gravity) is 0, which matches no member.
		/// </summary>
		TOP = 48,
		BOTTOM = 80,
		LEFT = 3,
		RIGHT = 5,
		CENTER_HORIZONTAL = 1,
	}
}
