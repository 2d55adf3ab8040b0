/*
 * Checks that session records reach the server once and are not sent again. Events logged offline
 * stay in the saved history until a later run's StartSession sends them. The test counts rows in
 * the server's Session, SessionInfo and SessionUserInfo tables.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : ServerTest
    {
        [Fact]
        public void SessionRecordsGoOnceAndWhatIsLoggedOfflineGoesOnTheNextRun()
        {
            SessionManager.StartSession();
            SessionManager.LogEvent("opened the shop");
            SessionManager.Synchronize();
            // Starting and synchronizing must yield two Session rows, one SessionInfo row holding
            // the logged event and one SessionUserInfo row.
            RunUntil(() => Server.Store.Rows("Session").Count == 2 && Server.Store.Rows("SessionInfo").Count == 1
                && Server.Store.Rows("SessionUserInfo").Count == 1);
            Assert.Contains("opened the shop", Server.Store.Rows("SessionInfo")[0]);

            // Synced records are not sent again.
            SessionManager.Synchronize();
            // Thirty frames give any resend time to arrive; the counts must stay unchanged.
            PlayerLoop.RunFrames(30);
            Assert.Equal(2, Server.Store.Rows("Session").Count);
            Assert.Single(Server.Store.Rows("SessionInfo"));

            // Offline nothing is sent, and the record stays in the saved history.
            Application.internetReachability = NetworkReachability.NotReachable;
            SessionManager.LogEvent("played offline");
            SessionManager.Synchronize();
            SessionManager.EndSession();
            PlayerLoop.RunFrames(30);
            Assert.Single(Server.Store.Rows("SessionInfo"));

            // The next run sends it.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            NewRun();
            // After NewRun, StartSession alone sends the pending offline record, with no
            // Synchronize call.
            SessionManager.StartSession();
            RunUntil(() => Server.Store.Rows("SessionInfo").Count == 2);
            Assert.Contains("played offline", Server.Store.Rows("SessionInfo")[1]);
            // Only SessionInfo grows on the new run; the Session rows stay at two.
            Assert.Equal(2, Server.Store.Rows("Session").Count);
        }
    }
}
