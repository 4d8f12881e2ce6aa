namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Specifies the repository of information to retrieve.
	/// </summary>
	public enum LeaderboardCollection
	{
		/// <summary>
		/// Values start at 1; an unset value of 0 is neither member.
		/// </summary>
		Public = 1,
		Social = 2,
	}
}
