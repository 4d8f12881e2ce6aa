namespace GoogleMobileAds.Api
{
	/// <summary>
	/// An enumeration for native ad types.
	/// </summary>
	public enum NativeAdType
	{
		/// <summary>
		/// Custom template native ad type.
		/// </summary>
		CustomTemplate
	}
}
