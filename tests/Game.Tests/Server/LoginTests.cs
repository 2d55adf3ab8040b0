/*
 * Logs a user in through UserManager while a session runs. It checks that the server's id lands in
 * the stored User, UserInfo and session history, and that it reaches the server's UserInfo and
 * SessionUserInfo rows. A new run then logs in from the stored user.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class LoginTests : ServerTest
    {
        [Fact]
        public void LoginStoresTheServersUserAndTheSessionRecordsItsId()
        {
            SessionManager.StartSession();
            SessionManager.Synchronize();
            // Subscribes the session's handler to the static event; it is removed in finally so it
            // does not stay attached for later tests.
            UserManager.OnAuthenticateComplete += SessionManager.HandleAuthenticateComplete;
            try
            {
                User loggedIn = null;
                UserManager.Login(user => loggedIn = user);
                RunUntil(() => loggedIn != null);

                // A positive ID is one the server assigned.
                Assert.True(loggedIn.ID > 0);
                Assert.Equal(loggedIn.ID, StorageManager.Data<User>().ID);
                Assert.True(StorageManager.Data<UserInfo>().InfoSent);
                Assert.Equal(loggedIn.ID, StorageManager.Data<SessionHistory>().UserInfo.CyritiaID);
                // Stored rows are JSON text, so the check matches the CyritiaID property and value
                // literally.
                RunUntil(() => Server.Store.Rows("UserInfo").Any(r => r.Contains("\"CyritiaID\":" + loggedIn.ID))
                    && Server.Store.Rows("SessionUserInfo").Any(r => r.Contains("\"CyritiaID\":" + loggedIn.ID)));

                // The next run logs in from the stored user, as the same user.
                NewRun();
                User again = null;
                UserManager.Login(user => again = user);
                // No frames run before this check, so logging in from the stored user must answer
                // synchronously, unlike the first login.
                Assert.NotNull(again);
                Assert.Equal(loggedIn.ID, again.ID);
            }
            finally
            {
                UserManager.OnAuthenticateComplete -= SessionManager.HandleAuthenticateComplete;
            }
        }
    }
}
