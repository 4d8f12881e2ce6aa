/*
 * Wraps the mobile ads SDK in one scene-surviving object that loads and shows a rewarded video, a
 * banner and an interstitial. Awake starts the video load and, unless the no-ads key is saved, the
 * interstitial and banner loads. Update then retries any unloaded ad every reLoadTime seconds and,
 * once ShowAdRewardMovie has armed a request, waits for the video and shows it or times out.
 * Results reach other code through static delegate fields, and MainController.insteOK is cleared
 * before a video or interstitial is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleMobileAdManager : MonoBehaviour
{
	/// <summary>
	/// Filled from the inspector fields by SetInterstitialAdId and SetMovieAdId in Awake; the load
	/// methods read the Android copies.
	/// </summary>
	public static string ConfigInterstitialAndroidAdId = string.Empty;
	public static string ConfigInterstitialIosAdId = string.Empty;
	public static string ConfigInterstitialOtherAdId = string.Empty;

	public static string ConfigMovieRewardAndroidAdId = string.Empty;
	public static string ConfigMovieRewardIosAdId = string.Empty;

	public string ApplicationAndroidId = string.Empty;
	public string ApplicationIosId = string.Empty;

	public string BannerAndroidAdId = string.Empty;
	public string BannerIosAdId = string.Empty;
	public string BannerOtherAdId = string.Empty;
	public string InterstitialAndroidAdId = string.Empty;
	public string InterstitialIosAdId = string.Empty;
	public string InterstitialOtherAdId = string.Empty;
	/// <summary>
	/// RequestBanner matches only "Bottom" and "Banner"; any other text keeps the top position and
	/// the smart size.
	/// </summary>
	public string BannerAdPosition = "Top";
	public string BannerSize = "SmartBanner";

	public string MovieRewardAndroidAdId = string.Empty;
	public string MovieRewardIosAdId = string.Empty;

	public BannerView bannerView;

	public static InterstitialAd interstitial = null;

	public static RewardBasedVideoAd rewardBasedVideo;

	/// <summary>
	/// reLoadTime is the retry interval for each ad kind; timeOutTime is how many seconds a
	/// requested video may take to load before the failure panel appears.
	/// </summary>
	private float reLoadTime = 30.0f;
	private float timeOutTime = 30.0f;

	private static bool isInstance = false;

	/// <summary>
	/// Static so the hidden state holds across scenes; HideBanner and ShowBanner flip it only on a
	/// real change, so repeated calls do nothing.
	/// </summary>
	private static bool isBannerHide = false;

	public static bool isDisplayInterstitial = false;
	public static bool isInterstitialLoaded { get; private set; }

	public delegate void InterstitialClosed ();
	public static InterstitialClosed interstitialClosedEvent;
	public delegate void InterstitialFailed ();
	public static InterstitialFailed interstitialFailedEvent;

    public delegate void AdMovieRewardPlaying ();
	public static AdMovieRewardPlaying AdMovieRewardPlayingEvent;
	public delegate void AdMovieRewardClosed ();
	public static AdMovieRewardClosed AdMovieRewardClosedEvent;
	public delegate void AdMovieRewardFailed ();
	public static AdMovieRewardFailed AdMovieRewardFailedEvent;
	public delegate void AdMovieRewardTimeOut ();
	public static AdMovieRewardTimeOut AdMovieRewardTimeOutEvent;

	bool isMoviePlay = false;
	private GameObject loadingMovie;
	private GameObject failedPanel;
    private bool isShowingMovie = false;
    private bool isMovieLoading = false;
    private bool isBannerLoading = false;
    private bool isInsteLoading = false;

    /// <summary>
    /// Each timer starts at zero, so the first frame that finds its ad unloaded and idle retries at
    /// once, then waits reLoadTime.
    /// </summary>
    private float movieReloadTimer;
    private float bannerReloadTimer;
    private float insteReloadTimer;
    private float timeOutTimer;

	private bool bannerLoaded;
	/// <summary>
	/// Banner state saved when a video starts, so closing the video shows the banner again only if
	/// it was visible before.
	/// </summary>
	private bool isBannerHideBeforeMovie;

	void Awake ()
	{
		if (!isInstance) {
			DontDestroyOnLoad (gameObject);
			isInstance = true;
		} else {
			Destroy (gameObject);
			return;
		}

		InitMobileAds ();
		SetMovieAdId ();

		//Get singleton reward based video ad reference.
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		
		// Called when an ad request has successfully loaded.
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

		// The video is loaded even when the no-ads key exists; only the interstitial and banner
		// depend on that key.
		LoadMovieReward ();
		
		if (!PlayerPrefs.HasKey (Const.prefNoAds)) {
			SetInterstitialAdId ();
			RequestInterstitial ();
            RequestBanner();
		}
	}

    void Update()
    {
        // Armed by ShowAdRewardMovie and polled each frame. MoviePlay and LoadingFailed both clear
        // isMoviePlay before their first yield, so each starts once; the return skips the reload
        // checks for that frame.
        if (isMoviePlay) {
            if (rewardBasedVideo.IsLoaded()) {
                 StartCoroutine(MoviePlay());
                 return;
            } else {
                timeOutTimer -= Time.deltaTime;
                if (timeOutTimer < 0.0f) {
                    StartCoroutine(LoadingFailed());
                }
            }
        }

        // Reload only when no load is in flight and no video is on screen; the loaded, rewarded
        // and failure handlers clear isMovieLoading so this can fire again.
        if (rewardBasedVideo != null && !rewardBasedVideo.IsLoaded() && !isMovieLoading && !isShowingMovie) {
            movieReloadTimer -= Time.deltaTime;
            if (movieReloadTimer <= 0.0f) {
                LoadMovieReward();
                movieReloadTimer = reLoadTime;
            }
        }

        // bannerView is null until RequestBanner creates one, so with the no-ads key or an empty
        // banner ID nothing is retried.
        if (bannerView != null && !bannerLoaded && !isBannerLoading) {
            bannerReloadTimer -= Time.deltaTime;
            if (bannerReloadTimer <= 0.0f) {
                RequestBanner();
                bannerReloadTimer = reLoadTime;
            }
        }

        if (interstitial != null && !interstitial.IsLoaded() && !isInsteLoading) {
            insteReloadTimer -= Time.deltaTime;
            if (insteReloadTimer <= 0.0f) {
                RequestInterstitial();
                insteReloadTimer = reLoadTime;
            }
        }
    }

	IEnumerator MoviePlay ()
	{
        // Cleared so the resume that follows the video does not show an interstitial in
        // MainController.OnApplicationPause.
        MainController.insteOK = false;
		isBannerHideBeforeMovie = isBannerHide;
		HideBanner ();

		if (loadingMovie) {
			Destroy (loadingMovie);
		}
		isMoviePlay = false;
        isShowingMovie = true;
		yield return new WaitForSeconds (0.3f);
		rewardBasedVideo.Show ();
	}

	IEnumerator LoadingFailed ()
	{
		isMoviePlay = false;
		// The panel is a child of the loading canvas, so destroying the canvas after two seconds
		// removes both before the timeout event fires.
		failedPanel.SetActive (true);
		yield return new WaitForSeconds (2f);

		if (loadingMovie) {
			Destroy (loadingMovie);
		}

		if (AdMovieRewardTimeOutEvent != null) {
			AdMovieRewardTimeOutEvent ();
		}
	}
	
	void InitMobileAds ()
	{
		string appId = ApplicationAndroidId;
		MobileAds.Initialize (appId);
	}
	
	void SetInterstitialAdId ()
	{
		ConfigInterstitialAndroidAdId = InterstitialAndroidAdId;
		ConfigInterstitialIosAdId = InterstitialIosAdId;
		ConfigInterstitialOtherAdId = InterstitialOtherAdId;
	}

	void SetMovieAdId ()
	{
		ConfigMovieRewardAndroidAdId = MovieRewardAndroidAdId;
		ConfigMovieRewardIosAdId = MovieRewardIosAdId;
	}
	
	/// MovieReward
	// リワード型動画再生(広告表示で再生)
	public void LoadMovieReward ()
	{
		// An empty ID skips the request and leaves isMovieLoading false, so Update calls this
		// again every reLoadTime seconds.
		string adUnitId = ConfigMovieRewardAndroidAdId;
		if (adUnitId != string.Empty) {
			rewardBasedVideo.LoadAd (createAdRequest (), adUnitId);
            isMovieLoading = true;
		}
	}

    void HandleRewardBasedVideoLoaded(object sender, EventArgs e)
    {
        isMovieLoading = false;
    }

    /// <summary>
    /// Fires for every failed load, including the background retries from Update, so the failure
    /// listener hears those too.
    /// </summary>
    void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        isMovieLoading = false;
        if (AdMovieRewardFailedEvent != null) {
            AdMovieRewardFailedEvent ();
        }
    }

	/// <summary>
	/// The reward callback, not the close, marks the video as watched; GoogleMovieRewardController
	/// maps this event to MovieFinished.
	/// </summary>
	void HandleRewardBasedVideoRewarded (object sender, EventArgs e)
    {
        isMovieLoading = false;
		if (AdMovieRewardPlayingEvent != null) {
			AdMovieRewardPlayingEvent ();
		}
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs e)
    {
		// Clearing isShowingMovie lets Update load the video again for the next show.
		isShowingMovie = false;
        if (!isBannerHideBeforeMovie) {
            ShowBanner();
        }

		if (AdMovieRewardClosedEvent != null) {
			AdMovieRewardClosedEvent ();
		}
    }

	public static bool IsAdRewardLoaded ()
	{
		return rewardBasedVideo.IsLoaded ();
	}

	public void ShowAdRewardMovie ()
	{
		// Only arms the request: Update shows the video once it is loaded, and the timeout counts
		// from here. The canvas comes from Resources and must hold a child named FailedPanel,
		// which starts hidden.
		isMoviePlay = true;
		timeOutTimer = timeOutTime;
		if (loadingMovie == null) {
			loadingMovie = Instantiate (Resources.Load<GameObject> ("MovieLoadingCanvas"));
			failedPanel = loadingMovie.transform.Find ("FailedPanel").gameObject;
			failedPanel.SetActive (false);
		}
	}
	
	//banner
	void RequestBanner ()
	{
		string adUnitId = BannerAndroidAdId;
		if (adUnitId != string.Empty) {
			var adPosition = AdPosition.Top;
			if (BannerAdPosition == "Bottom") {
				adPosition = AdPosition.Bottom;
			}

			var adSize = AdSize.SmartBanner;
			if (BannerSize == "Banner") {
				adSize = AdSize.Banner;
			}

			// Each request replaces the previous BannerView with a new one and its own load handlers.
			DestroyBanner ();
			bannerView = new BannerView (adUnitId, adSize, adPosition);
			bannerView.OnAdFailedToLoad += BannerFailtoLoad;
			bannerView.OnAdLoaded += BannerLoaded;

            isBannerLoading = true;

			bannerView.LoadAd (createAdRequest ());
		}
	}

    void BannerFailtoLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isBannerLoading = false;
		bannerLoaded = false;
    }

    void BannerLoaded(object sender, EventArgs args)
    {
        isBannerLoading = false;
		bannerLoaded = true;
    }

	//interstitial
	void RequestInterstitial ()
	{
		string adUnitId = ConfigInterstitialAndroidAdId;
		if (interstitial != null) {
			interstitial.Destroy ();
		}
		// The old ad is destroyed even when the ID is empty; isInterstitialLoaded stays false
		// until HandleInterstitialLoaded runs.
		if (adUnitId != string.Empty) {
			isInterstitialLoaded = false;
			interstitial = new InterstitialAd (adUnitId);
			interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
			interstitial.OnAdClosed += HandleInterstitialClosed;
			interstitial.OnAdLoaded += HandleInterstitialLoaded;

            isInsteLoading = true;

			interstitial.LoadAd (createAdRequest ());
		}
	}

	public static bool IsInterstitialLoad ()
	{
		return isInterstitialLoaded;
	}

	/// <summary>
	/// A shown interstitial cannot load again, so a new one is requested in its place.
	/// </summary>
	private void HandleInterstitialClosed (object sender, EventArgs e)
	{
		isDisplayInterstitial = false;
		RequestInterstitial ();
		if (interstitialClosedEvent != null) {
			interstitialClosedEvent ();
		}
	}

	void HandleOnAdFailedToLoad (object sender, EventArgs e)
	{

        // Clearing the loading flag lets Update retry after reLoadTime.
        isInsteLoading = false;
		isDisplayInterstitial = false;
		if (interstitialFailedEvent != null) {
			interstitialFailedEvent ();
		}
	}

	void HandleInterstitialLoaded (object sender, EventArgs e)
	{
        isInsteLoading = false;
		isInterstitialLoaded = true;
	}

	static AdRequest createAdRequest ()
	{
		return new AdRequest.Builder ().Build ();
	}

	//destroyBanner
	public void DestroyBanner ()
	{
		if (bannerView != null) {
			bannerView.Destroy ();
		}
	}
	
	//hideBanner
	public void HideBanner ()
	{
		if (bannerView != null && !isBannerHide) {
			bannerView.Hide ();
			isBannerHide = true;
		}
	}
	
	//showBanner
	public void ShowBanner ()
	{

		if (PlayerPrefs.HasKey ("NoAds"))
			return;

		if (bannerView != null && isBannerHide) {
			bannerView.Show ();
			isBannerHide = false;
		}
	}

	public static void ShowInterstitial ()
	{
		if (PlayerPrefs.HasKey ("NoAds"))
			return;

		if (interstitial == null) {
			return;
		}

		// An ad that is not loaded yet is skipped without notice; insteOK is cleared so the resume
		// after the ad does not trigger another.
		if (interstitial.IsLoaded ()) {
			MainController.insteOK = false;

			isDisplayInterstitial = true;
			interstitial.Show ();
		}
	}
}
