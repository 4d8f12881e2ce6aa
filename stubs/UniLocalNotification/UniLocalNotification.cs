// Stand-in for the UniLocalNotification Unity plug-in (device reminders): a plain stand-in, not the
// real plug-in. Nothing reaches the device; the scheduled reminders are kept.
using System.Collections.Generic;

public static class UniLocalNotification
{
    /// <summary>Read-out: the reminders scheduled and not cancelled, as (delay in seconds, message, title).</summary>
    public static readonly List<(int delaySeconds, string message, string title)> Scheduled = new List<(int delaySeconds, string message, string title)>();

    /// <summary>Nothing to set up: the reminders stay in this list.</summary>
    public static void Initialize()
    {
    }

    public static void Register(int delaySeconds, string message, string title)
    {
        Scheduled.Add((delaySeconds, message, title));
    }

    public static void CancelAll()
    {
        Scheduled.Clear();
    }

    internal static void ResetStandIn()
    {
        Scheduled.Clear();
    }
}
