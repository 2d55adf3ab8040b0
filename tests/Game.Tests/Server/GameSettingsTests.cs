/*
 * Checks that GameSettingsManager.Initialize puts the shipped default settings in use at once and
 * swaps in the server's newer file once it downloads. It also checks that the download stays on
 * disk, so a later Initialize without a network still picks the newer version.
 */
using System.IO;
using RalroRo.Extensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameSettingsTests : ServerTest
    {
        [Fact]
        public void DefaultSettingsThenTheServersNewerOnesWhichStayCachedForOffline()
        {
            // The server's file carries a higher Version than the shipped default asserted below;
            // only that makes the manager switch.
            var newer = new GameSettings { Version = "20160101000000" };
            newer.Entries.Add(new GameSettingsEntry { Type = (int)GameSettingsEntry.SettingsType.Boolean, Key = "AdsEnabled", Value = "true" });
            newer.Entries.Add(new GameSettingsEntry { Type = (int)GameSettingsEntry.SettingsType.Int, Key = "StartLives", Value = "5" });
            File.WriteAllText(Path.Combine(ServerData, "GameSettings.json"), newer.ToJson());

            // The shipped default is in use at once; the server's newer version replaces it.
            GameSettingsManager.Initialize();
            Assert.Equal("20150101000000", GameSettingsManager.SelectedGameSettings.Version);
            // The download is asynchronous, so frames run until the selected version changes.
            RunUntil(() => GameSettingsManager.SelectedGameSettings.Version == "20160101000000");
            Assert.True(GameSettingsManager.GetBoolean("AdsEnabled"));
            Assert.Equal(5f, GameSettingsManager.GetInt("StartLives"));
            // The downloaded file must be on disk for the offline step to work.
            Assert.True(File.Exists(GameSettingsManager.DownloadedFileLocation));

            // Offline, the cached copy is used.
            Server.Stop();
            // With the server stopped and the network unreachable, the next Initialize can get
            // this version only from the cached file.
            Application.internetReachability = NetworkReachability.NotReachable;
            GameSettingsManager.Initialize();
            Assert.Equal("20160101000000", GameSettingsManager.SelectedGameSettings.Version);
            Assert.True(GameSettingsManager.GetBoolean("AdsEnabled"));
        }
    }
}
