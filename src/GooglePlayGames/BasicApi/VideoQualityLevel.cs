using System;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// The possible values for the quality of video.
	/// </summary>
	[Flags]
	public enum VideoQualityLevel
	{
		/// <summary>
		/// SD is 0 and so the default; Unknown is -1, outside the 0–3 range.
		/// </summary>
		Unknown = -1,
		SD = 0,
		HD = 1,
		XHD = 2,
		FullHD = 3
	}
}
