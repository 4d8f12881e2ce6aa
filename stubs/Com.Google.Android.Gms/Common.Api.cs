// Stand-in for the Android Google Play services bindings (Com.Google.Android.Gms.Common.Api): a plain
// stand-in, not the real library. Only declared, for the SDK fragments in src/ that name these types.

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}
