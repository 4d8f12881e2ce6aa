namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The gender of the user the ad is requested for.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Explicit values 0 to 2; Unknown is the zero default.
		/// </summary>
		Unknown = 0,
		Male = 1,
		Female = 2
	}
}
