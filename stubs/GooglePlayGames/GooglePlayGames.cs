// Stand-in for the Google Play Games Unity plug-in (GooglePlayGames and its BasicApi, Native.PInvoke
// namespaces): a plain stand-in, not the real plug-in. Only declared, for the SDK fragments in src/.

namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
    }

    public enum CommonStatusCodes
    {
    }

    public class PlayerStats
    {
    }

    public class PlayGamesClientConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
