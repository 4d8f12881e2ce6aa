using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// The time span over which scores are collected for a leaderboard.
	/// </summary>
	public enum LeaderboardTimeSpan
	{
		/// <summary>
		/// Values start at 1; an unset value of 0 matches no time span.
		/// </summary>
		Daily = 1,
		Weekly = 2,
		AllTime = 3,
	}
}
