/*
 * Lists video capture modes, with Unknown set to -1 and File set to 0.
 */
using System;

namespace GooglePlayGames.BasicApi
{
	[Flags]
	public enum VideoCaptureMode
	{
		Unknown = -1,
		File = 0,
		Stream = 1
	}
}
