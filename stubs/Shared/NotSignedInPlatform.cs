// Not a stand-in of any SDK: the sign-in platforms' common answer (Google Play Games, Amazon
// GameCircle). Nobody signs in: Authenticate and ReportProgress call back false on the next frame.
using System;
using UnityEngine.SocialPlatforms;

public abstract class NotSignedInPlatform : ISocialPlatform
{
    sealed class User : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) NextFrame.Run(() => callback(false));
        }
    }

    readonly User user = new User();

    public ILocalUser localUser { get { return user; } }

    public void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
        if (callback != null) NextFrame.Run(() => callback(false));
    }
}
