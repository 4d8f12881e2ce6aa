/*
 * Runs one rewarded-video attempt through GoogleMobileAdManager. PlayMovie stops the music and
 * asks the manager to show the video, and the reward event marks it watched. Half a second after
 * the close or failure event, the music resumes and rewardExecute runs once if the video was
 * watched. Awake assigns the manager's static delegates, replacing any handlers set before.
 */
using UnityEngine;
using System.Collections;

public class GoogleMovieRewardController : MonoBehaviour
{
	bool isFinished;

	bool isLoading;
	
	public MovieRewardController.RewardExecute rewardExecute;
	
	void Awake ()
	{
		isLoading = false;
		// In the Windows editor no handlers are registered; PlayMovie there calls MovieFinished
		// directly, which grants the reward through MovieClosed without any ad.
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			GoogleMobileAdManager.AdMovieRewardPlayingEvent = new GoogleMobileAdManager.AdMovieRewardPlaying (MovieFinished);
			GoogleMobileAdManager.AdMovieRewardFailedEvent = new GoogleMobileAdManager.AdMovieRewardFailed (MovieFailed);
			GoogleMobileAdManager.AdMovieRewardClosedEvent = new GoogleMobileAdManager.AdMovieRewardClosed (MovieClosed);
			GoogleMobileAdManager.AdMovieRewardTimeOutEvent = new GoogleMobileAdManager.AdMovieRewardTimeOut (MovieTimeOut);
		}
	}

	void MovieTimeOut ()
	{
		isLoading = false;
		if (FindObjectOfType<BgmController>()) {
			FindObjectOfType<BgmController>().playMusic ();
		}
	}

	void MovieFinished ()
	{
		isFinished = true;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			MovieClosed ();
		}
	}

	void MovieFailed ()
	{
		MovieClosed ();
	}

	void MovieClosed ()
	{
		StartCoroutine (MovieClosedExecute ());
	}
	
	IEnumerator MovieClosedExecute ()
	{
		yield return new WaitForSeconds (0.5f);
		
		if (FindObjectOfType<BgmController>()) {
			FindObjectOfType<BgmController>().playMusic ();
		}
		
		// The attempt ends with the close, watched or not. The reward runs once and is then cleared,
		// so a later close without watching grants nothing.
		isLoading = false;
		if (isFinished) {
			rewardExecute ();
			isFinished = false;
			rewardExecute = null;
		}
	}
	
	public void PlayMovie ()
	{
		// isLoading blocks a second request until the close, failure or timeout clears it.
		if (isLoading) {
			return;
		}
		
		isLoading = true;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			MovieFinished ();
		} else {
			StartCoroutine (MoviePlay ());
		}
	}
	
	IEnumerator MoviePlay ()
	{
		if (FindObjectOfType<BgmController>()) {
			FindObjectOfType<BgmController>().stopMusic ();
		}
		yield return new WaitForSeconds (0.3f);
		FindObjectOfType<GoogleMobileAdManager>().ShowAdRewardMovie ();
	}
}
