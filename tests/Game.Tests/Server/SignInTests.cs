/*
 * Boots the whole game through Host.Program.Start with the test server running and checks what the
 * start does after sign-in. For a Play Games player that is the user id shown on the main menu and
 * the role and best-score requests. For a Facebook player it is the account binding, the name on
 * the menu button, and the shop's friend list and invite. Every server request line is recorded
 * through Server.Log and every Unity log line through logMessageReceived, with exceptions kept
 * apart so a failing wait can print them. Dispose undoes the static state a boot leaves: event
 * handlers, sign-in variables, the social platform and the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game started through the host with the server running and a player named to the sign-in
    /// stand-ins: what the start does past the login.
    /// </summary>
    public class SignInTests : ServerTest
    {
        readonly ISocialPlatform previousPlatform = Social.Active;
        readonly List<string> requests = new List<string>();
        readonly List<string> log = new List<string>();
        readonly List<string> errors = new List<string>();

        public SignInTests()
        {
            // Every access to requests takes its lock, here and in Requested.
            Server.Log = line => { lock (requests) requests.Add(line); };
            Application.logMessageReceived += OnLog;
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            // Clears the player names and friend list the tests set for the sign-ins.
            foreach (string variable in new[] { PlayGamesPlatform.PlayerVariable, FB.PlayerVariable, FB.FriendsVariable })
                Environment.SetEnvironmentVariable(variable, null);
            FacebookManager.Logout();
            Social.Active = previousPlatform;
            // Static handlers are dropped before NewRun, so the next test's boot does not find
            // them already subscribed.
            EndProcess();
            NewRun();
            base.Dispose();
        }

        /// <summary>The process ends: the boot's handlers on the game's static events go with it.</summary>
        static void EndProcess()
        {
            // Removing a handler that is not subscribed leaves the event unchanged, so this also
            // runs cleanly after a test that never booted.
            UserManager.OnUpdateFacebook -= LeaderBoardManager.HandleFacebookUpdate;
            UserManager.OnAuthenticateComplete -= SessionManager.HandleAuthenticateComplete;
            UserManager.OnUpdateFacebook -= SessionManager.HandleFacebookUpdate;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            // Locked because the invite check reads log under the same lock.
            lock (log) log.Add(condition);
            // Only exceptions go into errors, with their stack trace, which both Until's failure
            // text and the final assertions report.
            if (type == LogType.Exception) errors.Add(condition + "\n" + stackTrace);
        }

        bool Requested(string operation)
        {
            // Requests carry the operation as a query parameter, and Contains matches any line
            // holding the prefix, so a caller can include extra parameters, as the
            // CheckRole&userid= check does.
            lock (requests) return requests.Any(r => r.Contains("operation=" + operation));
        }

        void Until(Func<bool> condition, string what)
        {
            // Runs up to 1200 frames; on timeout the message lists every exception logged so far.
            Assert.True(PlayerLoop.RunUntil(condition, 1200), what + "\n" + string.Join("\n---\n", errors));
        }

        static string TextOf(string name)
        {
            GameObject go = GameObject.Find(name);
            // Returns null when the object is absent, which Start's wait treats as the menu not
            // ready yet.
            return go != null ? go.GetComponent<Text>().text : null;
        }

        /// <summary>Boots from scene 0, as the host does, until the main menu has opened.</summary>
        void Start()
        {
            Host.Program.Start();
            // The menu counts as open only once the scene is MainMenu and its UserID text exists.
            Until(() => Application.loadedLevelName == "MainMenu" && TextOf("UserID") != null, "the main menu did not open");
        }

        [Fact]
        public void APlayGamesPlayerIsSignedInAtStartTheUserGetsAServerIdAndTheNextStartAsksItsBestScoreAndRole()
        {
            Environment.SetEnvironmentVariable(PlayGamesPlatform.PlayerVariable, "g-17:Ann");
            Start();
            // The menu must show the cloud login's id, and the stored User must hold a
            // server-assigned id.
            Until(() => LoginManager.IsLoggedIn && TextOf("UserID") == "ID: " + LoginManager.UserId && StorageManager.Data<User>().ID > 0,
                "the start did not log in to the cloud and the server");
            Assert.Equal("Ann", LoginManager.UserName);
            Until(() => Requested("CheckRole&userid=" + LoginManager.UserId), "the role was not checked");
            // This start had no saved user, so no best score is asked yet.
            Assert.False(Requested("GetBestScore"));
            Assert.False(RoleManager.Instance.IsAdmin);

            // The server makes the player an admin; the next start asks the best score of the saved
            // user, and the role check opens the log viewer.
            File.WriteAllText(Path.Combine(ServerData, "Roles.json"), "[{\"UserId\":\"" + LoginManager.UserId + "\",\"IsAdmin\":true}]");
            // Kept to check that the next start reuses the saved user rather than getting a new
            // one.
            int id = StorageManager.Data<User>().ID;
            // Quits and shuts the loop down as the process would end, then drops the static
            // handlers and resets the loop before NewRun, so the second Start boots afresh on the
            // saved data.
            Application.Quit();
            PlayerLoop.RunFrame();
            PlayerLoop.Shutdown();
            EndProcess();
            PlayerLoop.Reset();
            NewRun();
            Start();
            Until(() => RoleManager.Instance.IsAdmin && RalroRoSingleton<LogManagerGUI>.Initialized, "the admin's role did not open the log viewer");
            Assert.True(Requested("GetBestScore"));
            Assert.Equal(id, StorageManager.Data<User>().ID);
            // Any exception from either start fails the test here.
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void AFacebookLoginBindsTheUserNamesTheMenuButtonAndTheShopListsAndInvitesTheFriends()
        {
            Environment.SetEnvironmentVariable(FB.PlayerVariable, "fb-5:Bea");
            // Sets the Facebook player and a two-friend list for the sign-in to report.
            Environment.SetEnvironmentVariable(FB.FriendsVariable, "fb-6:Cid,fb-7:Dot");
            // The save of a player for whom the shop is open.
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1).AddStat(new TileMapStat());
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();

            Start();
            // Click returns whether it found the button, so the wait retries until the cloud-save
            // warning's Cancel exists and is clicked.
            Until(() => Host.Program.Click("Cancel"), "the cloud-save warning did not open");
            Until(() => GameObject.Find("PlayButton") != null, "the main menu's buttons did not show");
            Assert.True(Host.Program.Click("FacebookButton"));
            // The Facebook login must also log in to the cloud.
            Until(() => FB.IsLoggedIn && LoginManager.IsLoggedIn, "the Facebook login did not log in to the cloud");
            // The server binds the Facebook account to the user and answers; the best score follows.
            Until(() => Requested("UpdateFacebookInfo") && Requested("GetBestScore"), "the Facebook account was not bound");
            Assert.Equal("fb-5", StorageManager.Data<User>().FBID);
            // The binding waits for the player's name, which the graph answers after the login.
            Assert.Equal("Bea", StorageManager.Data<User>().FBName);
            Assert.True(StorageManager.Data<User>().ID > 0);
            // The menu's Alt text names the player once the name is bound.
            Until(() => TextOf("Alt") == "Not Bea?", "the Facebook button did not name the player");

            Assert.True(Host.Program.Click("ShopButton"));
            Until(() => Application.loadedLevelName == "MarketMenu" && GameObject.Find("Social") != null, "the shop did not open");
            // While Invite is missing the Social tab is clicked again; a failed click ends the
            // wait, and the steps after it then fail.
            Until(() => GameObject.Find("Invite") != null || !Host.Program.Click("Social"), "the social panel did not open");
            // Only active SocialItemGUI rows count, and exactly two must be active.
            Until(() => UnityEngine.Object.FindObjectsOfType<SocialItemGUI>().Count(i => i.isActiveAndEnabled) == 2, "the friends were not listed");
            // Names are sorted, so the order the list fills in does not matter.
            Assert.Equal(new[] { "Cid", "Dot" }, UnityEngine.Object.FindObjectsOfType<SocialItemGUI>().Select(i => i.Name.text).OrderBy(n => n));
            Assert.Equal("Invite Friends", GameObject.Find("Invite").GetComponentInChildren<Text>().text);
            Assert.True(Host.Program.Click("Invite"));
            // The invite shows only in the Unity log, as an FB.AppRequest line ending with both
            // friend ids.
            Until(() => { lock (log) return log.Any(l => l.StartsWith("FB.AppRequest") && l.EndsWith("sent to fb-6, fb-7")); }, "the invite did not reach the friends");
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }
    }
}
