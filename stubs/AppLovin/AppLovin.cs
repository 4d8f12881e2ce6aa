// Stand-in for the AppLovin Unity plug-in (global AppLovin class): a plain stand-in, not the real SDK.
// It keeps the SDK key and whether the SDK was initialised; no ads are served.

public static class AppLovin
{
    /// <summary>Read-out: the key given to SetSdkKey (null before).</summary>
    public static string SdkKey { get; private set; }

    /// <summary>Read-out: true once InitializeSdk was called.</summary>
    public static bool Initialized { get; private set; }

    public static void SetSdkKey(string key)
    {
        SdkKey = key;
    }

    public static void InitializeSdk()
    {
        Initialized = true;
    }

    internal static void ResetStandIn()
    {
        SdkKey = null;
        Initialized = false;
    }
}
