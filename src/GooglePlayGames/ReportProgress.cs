/*
 * Declares a callback signature for reporting progress on an id, with a bool callback for the
 * outcome.
 */
using System;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
