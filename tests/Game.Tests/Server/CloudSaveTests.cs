/*
 * Drives cloud-save syncing end to end against the test server. Each test signs a player in
 * through a social platform, then calls Sync, which starts StorageManager.RestoreFromCloud as a
 * coroutine and runs frames until its callback reports a message. The test then checks the account
 * id and the saved coins, both locally and on the server. When a sync finds two saves it shows a
 * choice of two buttons, and Sync waits for them and clicks the one whose label starts with the
 * given text. Dispose clears the sign-in variables, logs out of Facebook and puts back the social
 * platform captured at construction, so later tests start signed out.
 */
using System;
using System.Linq;
using GooglePlayGames;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CloudSaveTests : ServerTest
    {
        /// <summary>The test's own sign-in: a platform whose player is signed in.</summary>
        sealed class SignedInPlatform : ISocialPlatform, ILocalUser
        {
            readonly string playerId;

            public SignedInPlatform(string playerId)
            {
                this.playerId = playerId;
            }

            /// <summary>
            /// Returns itself, so the platform and its local user are one object carrying the given
            /// id.
            /// </summary>
            public ILocalUser localUser { get { return this; } }
            public string userName { get { return "Player"; } }
            public string id { get { return playerId; } }
            /// <summary>
            /// Always reports signed in, so a sync never waits on an authentication step.
            /// </summary>
            public bool authenticated { get { return true; } }
            public bool underage { get { return false; } }

            /// <summary>
            /// Answers success synchronously, before Authenticate returns.
            /// </summary>
            public void Authenticate(Action<bool> callback) { callback(true); }
            /// <summary>
            /// Progress reports always answer false.
            /// </summary>
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this initializer captures the platform
        /// each test found and Dispose restores it.
        /// </summary>
        readonly ISocialPlatform previousPlatform = Social.Active;

        public override void Dispose()
        {
            // Clears the player names the tests set for the Facebook and Play Games sign-ins.
            Environment.SetEnvironmentVariable(FB.PlayerVariable, null);
            Environment.SetEnvironmentVariable(PlayGamesPlatform.PlayerVariable, null);
            FacebookManager.Logout();
            Social.Active = previousPlatform;
            base.Dispose();
        }

        /// <summary>Syncs with the cloud; where it asks which save to keep, the button that starts with choice answers.</summary>
        string Sync(string choice = null)
        {
            string message = null;
            // RestoreFromCloud reports only through this callback, so message stays null until the
            // sync ends, and the wait below depends on that.
            CoroutineHandler.Instance.StartCoroutine(StorageManager.RestoreFromCloud(m => message = m));
            if (choice != null)
            {
                // The choice dialog counts as open once exactly two buttons exist; clicking
                // earlier would find no matching label.
                RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Length == 2);
                Click(choice);
            }
            RunUntil(() => message != null);
            return message;
        }

        static void Click(string labelStart)
        {
            // First throws if no label starts with labelStart, so a missing choice fails the test
            // instead of clicking nothing; every button needs a Text child.
            Button button = UnityEngine.Object.FindObjectsOfType<Button>()
                .First(b => b.GetComponentInChildren<Text>().text.StartsWith(labelStart));
            button.onClick.Invoke();
        }

        [Fact]
        public void SaveIsBackedUpAndRestoredOnAnotherDeviceAndANewerLocalSaveCanBeKept()
        {
            Social.Active = new SignedInPlatform("player-1");

            // First device: the first sync logs in and makes the cloud account; a save backs up.
            Assert.Equal("Sync done.", Sync());
            // The first sync's login sets the cloud user id that the later steps use to query the
            // server's backups.
            string userId = LoginManager.UserId;
            Assert.False(string.IsNullOrEmpty(userId));
            StorageManager.Data<BrisabexData>().totalCoins = 4321;
            StorageManager.Save<BrisabexData>();
            string backupTime = StorageManager.Data<BrisabexData>().TimeStamp;
            // Backup is asynchronous; waiting until the server's backup time equals the local
            // timestamp proves this exact save arrived.
            RunUntil(() => Server.Store.BackupTime(userId, "BrisabexData") == backupTime);

            // Another device: the sync restores the backup.
            NewDevice();
            Assert.Equal("Sync done.", Sync());
            // The same social id resolves to the same cloud account on the new device.
            Assert.Equal(userId, LoginManager.UserId);
            Assert.Equal(4321, StorageManager.Data<BrisabexData>().totalCoins);

            // A save on this device newer than the cloud's: the player is asked, and keeps it.
            string cloudTime = StorageManager.Data<BrisabexData>().TimeStamp;
            // Waits for the cloud copy to match the restored save, so the conflict below is
            // between two known versions.
            RunUntil(() => Server.Store.BackupTime(userId, "BrisabexData") == cloudTime);
            // Timestamps compare as ordinal strings; waiting until the clock's stamp sorts after
            // the cloud's makes the next local save strictly newer.
            RunUntil(() => string.CompareOrdinal(DateHelper.GetTimeStamp(), cloudTime) > 0);
            StorageManager.Data<BrisabexData>().totalCoins = 99;
            // Unlike the earlier saves this one passes false and no backup is awaited; the next
            // run's sync must then offer the choice between this save and the cloud's.
            StorageManager.Save<BrisabexData>(false);
            NewRun();
            // Choosing the button labelled Local keeps the 99 coins over the cloud's 4321.
            Assert.Equal("Sync done.", Sync("Local"));
            Assert.Equal(99, StorageManager.Data<BrisabexData>().totalCoins);
        }

        [Fact]
        public void APlayGamesPlayerWhoseFacebookAccountHoldsAnotherSaveIsOfferedTheMergeAndKeepsOneAccount()
        {
            // The Facebook player's account, with a save.
            Environment.SetEnvironmentVariable(FB.PlayerVariable, "fb-9:Eve");
            FacebookManager.Login();
            // Login completes asynchronously; the sync must not start until FB.IsLoggedIn, so it
            // logs in with the Facebook id.
            RunUntil(() => FB.IsLoggedIn);
            Assert.Equal("Sync done.", Sync());
            string facebookAccount = LoginManager.UserId;
            StorageManager.Data<BrisabexData>().totalCoins = 111;
            StorageManager.Save<BrisabexData>();
            // Only that a backup exists is checked here, not its time.
            RunUntil(() => Server.Store.BackupTime(facebookAccount, "BrisabexData") != null);
            // Logging out leaves the Facebook account holding 111 coins with no Facebook session
            // on the next device.
            FacebookManager.Logout();

            // On another device, the Play Games player's account, with another save.
            NewDevice();
            Environment.SetEnvironmentVariable(PlayGamesPlatform.PlayerVariable, "g-9:Eve");
            bool signedIn = false;
            // Activate makes Play Games the social platform; the callback's result is recorded so
            // frames run until sign-in succeeds.
            PlayGamesPlatform.Activate().localUser.Authenticate(success => signedIn = success);
            RunUntil(() => signedIn);
            Assert.Equal("Sync done.", Sync());
            string playGamesAccount = LoginManager.UserId;
            // A second, different account shows the two sign-ins are not yet linked.
            Assert.NotEqual(facebookAccount, playGamesAccount);
            StorageManager.Data<BrisabexData>().totalCoins = 222;
            StorageManager.Save<BrisabexData>();
            RunUntil(() => Server.Store.BackupTime(playGamesAccount, "BrisabexData") != null);

            // Signed in to both, the player keeps the Facebook account's save: one account is left.
            FacebookManager.Login();
            RunUntil(() => FB.IsLoggedIn);
            // Signed in to both, the sync offers a merge; the button labelled FacebookId keeps
            // that account's save of 111 coins.
            Assert.Equal("Sync done.", Sync("FacebookId"));
            Assert.Equal(facebookAccount, LoginManager.UserId);
            Assert.Equal(111, StorageManager.Data<BrisabexData>().totalCoins);
            // The dropped Play Games account's backup is gone from the server.
            Assert.Null(Server.Store.BackupTime(playGamesAccount, "BrisabexData"));
            FacebookManager.Logout();
            // After Facebook logout, a plain sync still lands on the Facebook account, so the Play
            // Games id now resolves to it.
            Assert.Equal("Sync done.", Sync());
            Assert.Equal(facebookAccount, LoginManager.UserId);
        }
    }
}
