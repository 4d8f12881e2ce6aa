using UnityEngine;

/// <summary>
/// A short vibration of the device.
/// </summary>
public static class VibrateScript
{
    /// <summary>
    /// The engine's vibration has one fixed short length, so milliseconds only names the intent.
    /// </summary>
    public static void Vibrate(long milliseconds)
    {
        Handheld.Vibrate();
    }
}
