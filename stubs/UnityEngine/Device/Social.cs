// Engine stand-in: UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces. The active
// platform is the engine's local one until a script sets another; the local user is never signed in
// here: signing in and reporting progress call back false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get
            {
                if (active == null) active = new LocalPlatform();
                return active;
            }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    /// <summary>The engine's own platform, with no service behind it: nobody signs in, nothing is reported.</summary>
    internal sealed class LocalPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }

    /// <summary>A user who is not signed in (the engine's defaults for one).</summary>
    internal sealed class LocalUser : ILocalUser
    {
        public string userName { get { return "Uninitialized"; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
