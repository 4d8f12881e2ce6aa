// Stand-in for the Android Google Play services bindings (Com.Google.Android.Gms.Games.Stats): a plain
// stand-in, not the real library. Only declared, for the SDK fragments in src/ that name these types.

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
