// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): a plain stand-in, not the
// real SDK. MobileAds, the ad request, sizes, positions and event args; loads answer on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static readonly List<BannerView> banners = new List<BannerView>();

        /// <summary>Test hook: while set, every ad load reports failed instead of loaded.</summary>
        public static bool FailLoads;

        /// <summary>Read-out: how many interstitials have been shown.</summary>
        public static int ShownInterstitials { get; internal set; }

        /// <summary>Read-out: how many rewarded videos have been shown.</summary>
        public static int ShownRewardedVideos { get; internal set; }

        /// <summary>Read-out: how many banners are on screen now (loaded, not hidden, not destroyed).</summary>
        public static int ShowingBanners { get { return banners.Count(b => b.IsShowing); } }

        /// <summary>Nothing to set up here: every ad answers from this stand-in.</summary>
        public static void Initialize(string appId)
        {
        }

        /// <summary>
        /// Answers a load on a later frame, unless the ad is gone by then: loaded, or failed without a
        /// unit id or while FailLoads is set.
        /// </summary>
        internal static void Load(string unitId, Func<bool> gone, Action loaded, Action<string> failed)
        {
            Engine.Later(() =>
            {
                if (gone()) return;
                if (string.IsNullOrEmpty(unitId)) failed("Invalid ad unit id");
                else if (FailLoads) failed("No fill");
                else loaded();
            });
        }

        internal static void ResetStandIn()
        {
            FailLoads = false;
            ShownInterstitials = 0;
            ShownRewardedVideos = 0;
            banners.Clear();
            RewardBasedVideoAd.instance = null;
        }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize() { }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>Only declared: the native ad loader that names it is not used by the game.</summary>
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
