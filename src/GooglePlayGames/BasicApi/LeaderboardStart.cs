using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Specifies whether to display the leaderboard starting from the top scores or
	/// to center it around the score of the local player.
	/// </summary>
	public enum LeaderboardStart
	{
		/// <summary>
		/// Start the leaderboard from the highest-ranked score (rank 1).
		/// </summary>
		TopScores = 1,

		/// <summary>
		/// Start showing results centered around the local player's score.
		/// </summary>
		PlayerCentered = 2,
	}
}
