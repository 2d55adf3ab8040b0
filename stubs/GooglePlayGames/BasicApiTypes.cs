// Stand-in for Google Play Games for Unity: the GooglePlayGames.BasicApi types that the SDK's
// pieces in the game's folder (src/GooglePlayGames) name in their declarations. The game reads no
// member of them and nothing here ever makes one: no one is signed in to Play Games.
namespace GooglePlayGames.BasicApi
{
    /// <summary>The status a Play Games request ends with.</summary>
    public enum ResponseStatus
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>An event of the game on Play Games.</summary>
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>An invitation to a multiplayer match.</summary>
    public class Invitation
    {
    }

    /// <summary>A turn-based multiplayer match.</summary>
    public class TurnBasedMatch
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>A device found by a nearby-connections discovery.</summary>
    public class EndpointDetails
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>What Play Games keeps about a saved game.</summary>
    public interface ISavedGameMetadata
    {
    }
}
