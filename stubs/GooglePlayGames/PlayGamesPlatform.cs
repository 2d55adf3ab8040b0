// Stand-in for Google Play Games for Unity: PlayGamesPlatform, the social platform that Activate
// makes the game's. No one is ever signed in to it here.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : NotSignedInPlatform
    {
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
            Debug.Log("PlayGamesPlatform.Activate: Play Games stand-in, no one signed in");
            return instance;
        }
    }
}
