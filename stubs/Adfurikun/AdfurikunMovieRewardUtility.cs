// Stand-in for the ADFURIKUN movie reward Unity plug-in (AdfurikunMovieRewardUtility): a plain
// stand-in, not the real SDK. Its network is not reachable here, so no movie is ever prepared.
using System;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    /// <summary>Called with (app id, ad network key) when a movie has been watched to the end.</summary>
    public Action<string, string> onFinishPlaying;

    /// <summary>Called with (app id, ad network key) when a movie could not be played.</summary>
    public Action<string, string> onFailedPlaying;

    /// <summary>Called with (app id, ad network key) when the movie screen is closed.</summary>
    public Action<string, string> onCloseAd;

    public bool isPreparedMovieReward()
    {
        return false;
    }

    /// <summary>Nothing is prepared, so playing reports failed on a later frame.</summary>
    public void playMovieReward()
    {
        Engine.Later(() =>
        {
            if (this && onFailedPlaying != null) onFailedPlaying(string.Empty, string.Empty);
        });
    }
}
