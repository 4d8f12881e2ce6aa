using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Interface for ad loader clients.
	/// </summary>
	public interface IAdLoaderClient
	{
		/// <summary>
		/// Occurs when a Custom native template ad is loaded.
		/// </summary>
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		/// <summary>
		/// Occurs when a Native ad fails to load.
		/// </summary>
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		/// <summary>
		/// Starts a load for the request. The outcome arrives through
		/// OnCustomNativeTemplateAdLoaded or OnAdFailedToLoad.
		/// </summary>
		void LoadAd(AdRequest request);

	}
}
