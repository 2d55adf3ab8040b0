// Not a stand-in of any SDK: the sign-in platforms' common part (Google Play Games, Amazon
// GameCircle). Authenticate signs in, on the next frame, the player that the platform's environment
// variable names (SignedInPlayer: "id:name") and calls back true; unset, no one is signed in and it
// calls back false. ReportProgress is accepted for a signed-in player only.
using System;
using UnityEngine.SocialPlatforms;

public abstract class SignInPlatform : ISocialPlatform
{
    sealed class User : ILocalUser
    {
        readonly string variable;
        SignedInPlayer player;

        public User(string variable)
        {
            this.variable = variable;
        }

        public string userName { get { return player != null ? player.Name : ""; } }
        public string id { get { return player != null ? player.Id : ""; } }
        public bool authenticated { get { return player != null; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            NextFrame.Run(() =>
            {
                player = SignedInPlayer.Named(variable);
                if (callback != null) callback(player != null);
            });
        }
    }

    readonly User user;

    /// <param name="variable">The environment variable that names the signed-in player.</param>
    protected SignInPlatform(string variable)
    {
        user = new User(variable);
    }

    public ILocalUser localUser { get { return user; } }

    public void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
        bool accepted = user.authenticated;
        if (callback != null) NextFrame.Run(() => callback(accepted));
    }
}
