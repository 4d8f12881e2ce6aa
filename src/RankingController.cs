using UnityEngine;

/// <summary>
/// Reports scores to the platform's leaderboards through the engine's Social API.
/// </summary>
public class RankingController : MonoBehaviour
{
    void Start()
    {
        Social.localUser.Authenticate(success => { });
    }

    /// <summary>
    /// key is "LEADERBOARD_ID_HIGH_SCORE" or "LEADERBOARD_ID_STAGE", resolved to the platform's id.
    /// </summary>
    public void WriteLeaderBoard(int score, string key)
    {
        Social.ReportScore(score, GetLeaderBoardId(key), success => { });
    }

    private string GetLeaderBoardId(string key)
    {
        bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
        if (key == "LEADERBOARD_ID_HIGH_SCORE")
        {
            return ios ? Const.iosHighScoreLeaderBoardId : Const.androidHighScoreLeaderBoardId;
        }
        if (key == "LEADERBOARD_ID_STAGE")
        {
            return ios ? Const.iosTopStageLeaderBoardId : Const.androidTopStageLeaderBoardId;
        }
        return key;
    }
}
