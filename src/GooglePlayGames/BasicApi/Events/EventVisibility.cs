namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Event visibility.
	/// </summary>
	public enum EventVisibility
	{
		/// <summary>
		/// Event hidden.
		/// </summary>
		Hidden = 1,

		/// <summary>
		/// Event revealed.
		/// </summary>
		Revealed = 2
	}
}
