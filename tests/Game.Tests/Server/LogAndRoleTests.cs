/*
 * Covers log upload and admin roles against the test server. The first test captures the Unity log
 * and expects an error line to upload a log that also holds the earlier lines. The second writes a
 * roles file on the server and checks that an admin gets the log viewer, whose send button uploads
 * the log. It also checks that the role follows the current user id.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LogAndRoleTests : ServerTest
    {
        [Fact]
        public void AnErrorUploadsTheCapturedLog()
        {
            // Capturing is stopped in finally so the log hook does not outlive the test.
            LogManager.StartCapturing();
            try
            {
                Debug.Log("entering the forest");
                Debug.LogError("the bridge broke");
                // Upload is asynchronous; any stored log may match, so frames run until one holds
                // the error text.
                RunUntil(() => Server.Store.LogIds().Any(id => Server.Store.Log(id).Contains("the bridge broke")));
                string log = Server.Store.Log(Server.Store.LogIds().First());
                // The upload must also carry the plain Log line captured before the error, not
                // just the error.
                Assert.Contains("entering the forest", log);
            }
            finally
            {
                LogManager.StopCapturing();
            }
        }

        [Fact]
        public void TheRoleCheckAnswersForTheUserAndAnAdminGetsTheLogViewerWhichSendsTheLog()
        {
            // Roles.json names which user ids are admins; only admin-7 is.
            File.WriteAllText(Path.Combine(ServerData, "Roles.json"), "[{\"UserId\":\"admin-7\",\"IsAdmin\":true}]");

            LoginManager.UserId = "admin-7";
            RoleManager.CheckRole();
            // CheckRole answers asynchronously, so frames run until IsAdmin turns true.
            RunUntil(() => RoleManager.Instance.IsAdmin);
            // Becoming admin must create the LogManagerGUI singleton.
            Assert.True(RalroRoSingleton<LogManagerGUI>.Initialized);

            // The key bound as showlog opens the viewer, whose send button uploads the log.
            Debug.LogError("a knight fell off the map");
            // The viewer is not open yet, so its send button does not exist.
            Assert.Null(GameObject.Find("SendButton"));
            Input.PressKey(UserData.GetKey("showlog"));
            // Two frames let the key press be read and the viewer fill its text.
            PlayerLoop.RunFrames(2);
            Assert.Contains("a knight fell off the map", RalroRoSingleton<LogManagerGUI>.Instance.LogText.text);
            GameObject.Find("SendButton").GetComponent<Button>().onClick.Invoke();
            RunUntil(() => Server.Store.LogIds().Any(id => Server.Store.Log(id).Contains("a knight fell off the map")));

            // The role is the user's: another user is no admin.
            LoginManager.UserId = "player-3";
            RoleManager.CheckRole();
            // IsAdmin must turn false, which shows the role is checked again for the new id rather
            // than kept from the last check.
            RunUntil(() => !RoleManager.Instance.IsAdmin);
        }
    }
}
