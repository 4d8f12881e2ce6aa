// Stand-in for the Google Mobile Ads Unity plug-in's InterstitialAd (GoogleMobileAds.Api): a plain
// stand-in, not the real SDK. Loads and closes answer on a later frame; a destroyed ad does nothing.
// A shown ad sends the app to the background and back, as on a device.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string unitId;
        bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            MobileAds.Load(unitId, () => destroyed, () => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
                message => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }));
        }

        public bool IsLoaded() { return loaded && !destroyed; }

        /// <summary>Shows a loaded ad, in the background; the user closes it on the next frame. Not loaded: nothing happens.</summary>
        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            MobileAds.ShownInterstitials++;
            UnityEngine.Engine.InBackground(() =>
            {
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
