/// <summary>
/// Holds leaderboard ID strings as compile-time constants, referenced by their field names.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_top_stage = "LEADERBOARD_TOP_STAGE_ID";
	public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";
}
