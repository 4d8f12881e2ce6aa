/*
 * Starts rewarded videos across two providers. PlayMovie hands the request and its rewardExecute
 * to GoogleMovieRewardController on the same object when the amr utility has no video ready or the
 * Google video is loaded. Otherwise it grants the reward at once in an editor, or waits for the
 * amr video. Half a second after a close or failure, the banner returns on iPhone and music
 * resumes; a watched video runs rewardExecute once and then clears it.
 */
using UnityEngine;
using System.Collections;

public class MovieRewardController : MonoBehaviour
{
	public delegate void RewardExecute ();
	
	AdfurikunMovieRewardUtility amr;
	
	bool isFinished;
	
	public RewardExecute rewardExecute;
	
	bool isMoviePlay;
	private GameObject loadingMovie;
	private GameObject failedPanel;
	
	GoogleMovieRewardController gmrc;
	
	void Awake ()
	{
		// Assigning these replaces any callbacks set on the utility before.
		if (Application.platform != RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			amr = FindObjectOfType<AdfurikunMovieRewardUtility> ();
			amr.onFinishPlaying = MovieFinished;
			amr.onFailedPlaying = MovieFailed;
			amr.onCloseAd = MovieClosed;
		}
		
		gmrc = GetComponent<GoogleMovieRewardController> ();
	}

	void Update ()
	{
		if (isMoviePlay) {
			if (amr.isPreparedMovieReward ()) {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					GoogleMobileAdManager gma = FindObjectOfType<GoogleMobileAdManager> ();
					if (gma) {
						gma.HideBanner ();
					}
				}
				StartCoroutine (MoviePlay ());
			} else {
				// GetMouseButtonUp also reports a touch release, so a tap while the video is not
				// ready cancels the wait and shows the failure panel for one second.
				if (Input.GetMouseButtonUp (0)) {
					StartCoroutine (LoadingFailed ());
				}
			}
		}
	}

	IEnumerator LoadingFailed ()
	{
		isMoviePlay = false;
		failedPanel.SetActive (true);
		yield return new WaitForSeconds (1f);
		if (loadingMovie) {
			Destroy (loadingMovie);
		}
	}

	void MovieFinished (string appId, string adnetworkKey)
	{
		isFinished = true;
	}
	
	void MovieFailed (string appId, string adnetworkKey)
	{
		MovieClosed (appId, adnetworkKey);
	}
	
	void MovieClosed (string appId, string adnetworkKey)
	{
		StartCoroutine (MovieClosedExecute ());
	}
	
	IEnumerator MovieClosedExecute ()
	{
		yield return new WaitForSeconds (0.5f);
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GoogleMobileAdManager gma = FindObjectOfType<GoogleMobileAdManager> ();
			if (gma) {
				gma.ShowBanner ();
			}
		}
		if (FindObjectOfType<BgmController>()) {
			FindObjectOfType<BgmController>().playMusic ();
		}
		
		if (isFinished) {
			rewardExecute ();
			isFinished = false;
			rewardExecute = null;
		}
	}
	
	public void PlayMovie ()
	{
		if (gmrc) {
			// Example: if the amr video is prepared and the Google video is not, the amr path
			// below runs; every other case with gmrc present goes to the Google controller.
			if (!amr.isPreparedMovieReward () || GoogleMobileAdManager.IsAdRewardLoaded ()) {
				gmrc.rewardExecute = rewardExecute;
				gmrc.PlayMovie ();
				return;
			}
		}
		
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			isFinished = true;
			MovieClosed (string.Empty, string.Empty);
		} else {
			isMoviePlay = true;
			if (loadingMovie == null) {
				loadingMovie = Instantiate (Resources.Load<GameObject> ("MovieLoadingCanvas"));
				failedPanel = loadingMovie.transform.Find ("FailedPanel").gameObject;
				failedPanel.SetActive (false);
			}
		}
	}
	
	IEnumerator MoviePlay ()
	{
		// Cleared so MainController does not show an interstitial on the resume after the video.
		MainController.insteOK = false;
		if (loadingMovie) {
			Destroy (loadingMovie);
		}
		isMoviePlay = false;
		if (FindObjectOfType<BgmController>()) {
			FindObjectOfType<BgmController>().stopMusic ();
		}
		yield return new WaitForSeconds (0.3f);
		amr.playMovieReward ();
	}
}
