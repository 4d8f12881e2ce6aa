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

        public string UnitId { get; private set; }
        public AdSize Size { get; private set; }
        public AdPosition Position { get; private set; }

        /// <summary>Read-out: true while the banner is on screen (loaded, not hidden, not destroyed).</summary>
        public bool IsShowing { get { return loaded && !hidden && !destroyed; } }

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            UnitId = unitId;
            Size = size;
            Position = position;
            MobileAds.banners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            MobileAds.Load(UnitId, () =>
            {
                if (destroyed) return;
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            }, message =>
            {
                if (destroyed) return;
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
            });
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
