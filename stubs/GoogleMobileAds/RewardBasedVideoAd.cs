// Stand-in for the Google Mobile Ads Unity plug-in's RewardBasedVideoAd (GoogleMobileAds.Api): a plain
// stand-in, not the real SDK. One shared instance; a shown video plays in the background on a later
// frame, rewards, and closes, which brings the app back.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public void LoadAd(AdRequest request, string unitId)
        {
            MobileAds.Load(unitId, () => false, () => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
                message => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }));
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>Plays a loaded video on the next frame, in the background: rewarded, then closed. Not loaded: nothing happens.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            MobileAds.ShownRewardedVideos++;
            UnityEngine.Engine.InBackground(() =>
            {
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            }, () =>
            {
                if (OnAdRewarded != null) OnAdRewarded(this, EventArgs.Empty);
            });
        }
    }
}
