// Stand-in for the Google Mobile Ads Unity plug-in's BannerView (GoogleMobileAds.Api): a plain
// stand-in, not the real SDK. A loaded banner shows unless hidden; nothing is drawn.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        bool loaded, hidden, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        readonly string unitId;

        /// <summary>Read-out: true while the banner is on screen (loaded, not hidden, not destroyed).</summary>
        internal bool IsShowing { get { return loaded && !hidden && !destroyed; } }

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            this.unitId = unitId;
            MobileAds.banners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            MobileAds.Load(unitId, () => destroyed, () => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
                message => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }));
        }

        public void Hide() { hidden = true; }

        public void Show() { hidden = false; }

        public void Destroy()
        {
            destroyed = true;
            MobileAds.banners.Remove(this);
        }
    }
}
