using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game run from its start as the host runs it: scene 0 boots the services, the logo plays,
    /// the main menu opens, and the player clicks and presses keys from there. Each test is a new
    /// process: a new save folder and the game's static state cleared.
    /// </summary>
    public class HostTests : GameTest
    {
        readonly List<string> errors = new List<string>();
        readonly List<string> log = new List<string>();

        public HostTests()
        {
            StorageManager.ClearAll();
            MainMenuGUI.NeedSync = true;
            LoginManager.UserId = null;
            Application.logMessageReceived += OnLog;
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EndProcess();
            StorageManager.ClearAll();
            base.Dispose();
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            log.Add(condition);
            if (type == LogType.Exception)
                errors.Add(condition + "\n" + stackTrace);
        }

        void Until(Func<bool> condition, int frames, string what)
        {
            Assert.True(PlayerLoop.RunUntil(condition, frames), what + "\n" + string.Join("\n---\n", errors));
        }

        static void Click(string name)
        {
            Assert.True(Host.Program.Click(name), "no active object named " + name);
        }

        static void Press(KeyCode key)
        {
            Input.PressKey(key);
            PlayerLoop.RunFrames(2);
        }

        /// <summary>Boots from scene 0 and, not signed in, cancels the cloud save: the menu's buttons show.</summary>
        void StartToTheMainMenu()
        {
            Host.Program.Start();
            Until(() => Application.loadedLevelName == "MainMenu" && Host.Program.Click("Cancel"), 1200, "the main menu's cloud-save warning did not open");
            Until(() => GameObject.Find("PlayButton") != null, 600, "the main menu's buttons did not show");
        }

        static void Quit()
        {
            Application.Quit();
            PlayerLoop.RunFrame();
            PlayerLoop.Shutdown();
            EndProcess();
        }

        /// <summary>The process ends: the boot's handlers on the game's static events go with it.</summary>
        static void EndProcess()
        {
            UserManager.OnUpdateFacebook -= LeaderBoardManager.HandleFacebookUpdate;
            UserManager.OnAuthenticateComplete -= SessionManager.HandleAuthenticateComplete;
            UserManager.OnUpdateFacebook -= SessionManager.HandleFacebookUpdate;
        }

        [Fact]
        public void TheGameBootsThroughTheLogoToTheMainMenuAndSavesItsSessionOnQuit()
        {
            var scenes = new List<string>();
            Host.Program.Start();
            Until(() =>
            {
                if (!scenes.Contains(Application.loadedLevelName)) scenes.Add(Application.loadedLevelName);
                return GameObject.Find("Version") != null && GameObject.Find("Version").GetComponent<Text>().text != "";
            }, 1200, "the main menu did not open");

            Assert.Equal(new[] { "Startup", "Logo", "MainMenu" }, scenes);
            Assert.Equal("1.0.1", GameObject.Find("Version").GetComponent<Text>().text);
            Assert.True(FacebookManager.IsInitialized);
            Assert.False(LoginManager.IsLoggedIn);
            // The push service, started on the first frame, schedules the inactivity reminders.
            Assert.Contains(log, line => line.StartsWith("Calling Function: ScheduleLocalNotification"));

            // Quitting ends the session in its history and saves it.
            string history = StorageManager.GetFileName(typeof(SessionHistory));
            File.Delete(history);
            Quit();
            Assert.True(File.Exists(history));
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void WithNoPlayerNamedEveryLoginOfTheCloudSaveWarningEndsCancelled()
        {
            Host.Program.Start();
            Until(() => Application.loadedLevelName == "MainMenu" && Host.Program.Click("Login"), 1200, "the main menu's cloud-save warning did not open");
            Until(() => Host.Program.Click("GameCenter"), 120, "the accounts to sign in with did not show");
            Until(() => log.Contains("Authentication failed") && Host.Program.Click("Login"), 600, "the warning did not open again");
            Until(() => Host.Program.Click("Facebook"), 120, "the accounts to sign in with did not show again");
            Until(() => log.Exists(l => l.Contains("cancelled")) && !FacebookManager.IsLoggingIn, 600, "the Facebook login did not end");

            Assert.False(FacebookManager.IsLoggedIn);
            Assert.False(LoginManager.EligibleToLogIn);
            Assert.False(LoginManager.IsLoggedIn);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void ALevelChosenOnTheWorldMapIsPlayedPausedAndFinishedAndTheNextStartFindsItsSave()
        {
            StartToTheMainMenu();
            Click("PlayButton");
            Until(() => GameObject.Find("Kingdom") != null, 600, "the world map did not open");
            Click("Kingdom");
            Until(() => GameObject.Find("Level1") != null, 600, "the Kingdom's level selector did not open");
            Click("Level1");
            Until(() => Application.loadedLevelName == "Level1" && IntroGUI.Initialized && IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming, 1200, "the level's intro did not open");

            // Attack closes the intro, then starts the run.
            Press(KeyCode.LeftControl);
            Until(() => !IntroGUI.Instance.IsOpen, 600, "the intro did not close");
            Press(KeyCode.LeftControl);
            Until(() => GameControl.GameStarted, 600, "the run did not start");
            float start = Player.Instance.transform.position.x;
            Until(() => GameControl.CurrentLevelStat.Coins > 0, 600, "the knight collected no coin");
            Assert.True(Player.Instance.transform.position.x > start + 5);

            Press(KeyCode.Escape);
            Assert.True(GameManager.isPaused);
            float paused = Player.Instance.transform.position.x;
            PlayerLoop.RunFrames(60);
            Assert.Equal(paused, Player.Instance.transform.position.x);
            Press(KeyCode.Escape);
            Until(() => !GameManager.isPaused, 120, "the pause did not end");

            Until(() => GameObject.Find("Menu") != null && GameObject.Find("Menu").GetComponent<HerpElement>().isOn, 3600, "the level did not finish");
            int coins = UserData.TotalCoins;
            Assert.True(coins > 1000);
            // The game saves as it leaves a scene.
            Click("Menu");
            Until(() => Application.loadedLevelName == "LevelSelector", 600, "the result screen did not go back to the level selector");
            Quit();

            StorageManager.ClearAll();
            PlayerLoop.Reset();
            StartToTheMainMenu();
            Assert.Equal(coins, UserData.TotalCoins);
            Click("PlayButton");
            Until(() => GameObject.Find("Kingdom") != null, 600, "the world map did not open");
            Assert.Equal(1, TileMapStates.TotalStars);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void OnceTheSecondLevelIsDoneTheShopOpensAndAnItemIsBoughtWithCoins()
        {
            // The save of a player who has finished the Kingdom's first two levels.
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1).AddStat(new TileMapStat());
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();

            StartToTheMainMenu();
            Click("ShopButton");
            Until(() => Application.loadedLevelName == "MarketMenu" && GameObject.Find("Buy") != null, 600, "the shop did not open");
            // The first screen takes a click once it has come in.
            Until(() => GameObject.Find("BuyButton") != null || !Host.Program.Click("Buy"), 600, "the shop's items did not show");
            Assert.NotNull(GameObject.Find("BuyButton"));
            int coins = UserData.TotalCoins;
            int level = Inventory.CurrentHelmet.Level;
            Click("BuyButton");
            Until(() => Inventory.CurrentHelmet.Level == level + 1, 120, "the helmet was not upgraded");
            Assert.Equal(coins - 300, UserData.TotalCoins);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void TheSettingsToggleTheSoundAndTheAchievementsPanelShows()
        {
            StartToTheMainMenu();
            Click("SettingsButton");
            Until(() => GameObject.Find("Sound") != null, 600, "the settings did not open");
            Assert.True(BrisabexData.Instance.SoundOn);
            Click("Sound");
            Assert.False(BrisabexData.Instance.SoundOn);
            Assert.False(BrisabexData.Instance.MusicOn);
            Click("ExitButton");
            Until(() => GameObject.Find("AchievementsButton") != null, 600, "the settings did not close");

            Click("AchievementsButton");
            Until(() => AchievementsPanelGUI.Instance.Visible, 600, "the achievements panel did not show");
            Assert.True(AchievementsPanelGUI.Instance.Content.childCount > 1);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }
    }
}
