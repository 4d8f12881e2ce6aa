// Stand-in for the AppLovin Unity plug-in (global AppLovin class): a plain stand-in, not the real SDK.
// It keeps whether the SDK was initialised; no ads are served.

public static class AppLovin
{
    /// <summary>Read-out: true once InitializeSdk was called.</summary>
    public static bool Initialized { get; private set; }

    /// <summary>No SDK is reached here, so the key is not kept.</summary>
    public static void SetSdkKey(string key)
    {
    }

    public static void InitializeSdk()
    {
        Initialized = true;
    }

    internal static void ResetStandIn()
    {
        Initialized = false;
    }
}
