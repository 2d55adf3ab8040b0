// Stand-in for Google Play Games for Unity: PlayGamesPlatform, the social platform that Activate
// makes the game's. Its Authenticate signs in the player that GAME_PLAY_GAMES_PLAYER names
// ("id:name"); unset, no one is signed in (see SignInPlatform). Each Activate is a new start of the
// platform: no one is signed in until Authenticate answers.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : SignInPlatform
    {
        public const string PlayerVariable = "GAME_PLAY_GAMES_PLAYER";

        PlayGamesPlatform() : base(PlayerVariable)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            var instance = new PlayGamesPlatform();
            Social.Active = instance;
            Debug.Log("PlayGamesPlatform.Activate: Play Games stand-in, signs in " + PlayerVariable + " (" +
                (SignedInPlayer.Named(PlayerVariable) != null ? "set" : "unset: no one") + ")");
            return instance;
        }
    }
}
