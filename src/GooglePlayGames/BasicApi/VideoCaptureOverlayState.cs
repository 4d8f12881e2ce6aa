namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// This is the state of the capture overlay.
	/// </summary>
	public enum VideoCaptureOverlayState
	{
		/// <summary>
		/// The status is unknown.
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// The capture overlay is shown, but the user is not yet creating a video.
		/// </summary>
		Shown = 1,

		/// <summary>
		/// The capture has started.
		/// </summary>
		Started = 2,

		/// <summary>
		/// Capture has stopped.
		/// </summary>
		Stopped = 3,
		/// <summary>
		/// Capture has been dismissed.
		/// </summary>
		Dismissed = 4,
	}
}
