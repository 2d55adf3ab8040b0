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
        public void ALevelChosenOnTheWorldMapIsPlayedPausedAndFinishedAndQuitOnItsResultTheNextStartFindsItsSave()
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

            // He jumps the gap in the ground at 60 (holding the key jumps further).
            Until(() => Player.Instance.transform.position.x > 59.3f, 600, "the knight did not reach the gap");
            Input.SetKey(KeyCode.Space, true);
            PlayerLoop.RunFrames(30);
            Input.SetKey(KeyCode.Space, false);
            Until(() => Player.Instance.transform.position.x > 67f, 120, "the knight did not cross the gap");
            Assert.True(Player.isAlive && Player.Instance.transform.position.y > -1f, "the knight fell into the gap");

            Until(() => GameObject.Find("Menu") != null && GameObject.Find("Menu").GetComponent<HerpElement>().isOn, 3600, "the level did not finish");
            int coins = UserData.TotalCoins;
            Assert.True(coins > 1000);
            // Quitting on the result screen keeps the level: the app is paused, and saves, before it quits.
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
        public void TheWorldMapShowsEveryFieldAndAFieldBoughtWithTokensOpensItsOwnLevelSelector()
        {
            // The save of a player who has finished the Kingdom with a star a level: 8 of the
            // Forest's 16 stars, so its price is 800 tokens.
            for (int level = 0; level < 8; level++)
                TileMapStates.GetTileMapState(FieldTypes.Kingdom, level).AddStat(new TileMapStat());
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();

            StartToTheMainMenu();
            Click("PlayButton");
            Until(() => GameObject.Find("Forest") != null, 600, "the world map did not open");
            foreach (Section section in global::Levels.Instance.Sections)
                Assert.NotNull(GameObject.Find(section.Field.ToString()));
            Assert.Equal("8/24", GameObject.Find("Kingdom").GetComponent<WorldMapElement>().GUI.StarsGUI.Text.text);
            Assert.Equal("8/16", GameObject.Find("Forest").GetComponent<WorldMapElement>().GUI.StarsGUI.Text.text);

            // Refused with too few tokens, bought with enough.
            foreach (int tokens in new[] { 0, 1000 })
            {
                UserData.TotalTokens = tokens;
                Click("Forest");
                Until(() => GameObject.Find("Yes") != null, 120, "the offer did not open");
                Click("Yes");
                PlayerLoop.RunFrames(60);
            }
            Assert.Equal(200, UserData.TotalTokens);
            Assert.Equal(new[] { (int)FieldTypes.Forest }, BrisabexData.Instance.FieldsUnlockedForToken);

            Click("Forest");
            Until(() => LevelSelector.Field != null && LevelSelector.Field.name.StartsWith("Forest"), 600, "the Forest's level selector did not open");
            Assert.Equal("Forest", GameObject.Find("Title").GetComponent<Text>().text);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void APlayedLevelShowsItsStarsAndAHoldOpensItsDescription()
        {
            // The Kingdom's first level played with half its enemies beaten: two stars of three.
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat { EnemyPercentages = 0.5f });
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();

            StartToTheMainMenu();
            Click("PlayButton");
            Until(() => GameObject.Find("Kingdom") != null, 600, "the world map did not open");
            Click("Kingdom");
            Until(() => GameObject.Find("Star1") != null, 600, "the Kingdom's level selector did not open");
            OnOffSprite star = Collectibles.Instance.GlobalSprites[0];
            Transform scores = GameObject.Find("Level1").transform.Find("Scores");
            Assert.Same(star.On, scores.Find("Star2").GetComponent<SpriteRenderer>().sprite);
            Assert.Same(star.Off, scores.Find("Star3").GetComponent<SpriteRenderer>().sprite);
            Assert.False(GameObject.Find("Level3").transform.Find("Scores").gameObject.activeSelf);

            Assert.True(Host.Program.Hold("Level1"));
            Assert.Contains(DescriptionGUI.Instance.GetComponentsInChildren<Text>(), text => text.text == "Stars: 2/3");
            Assert.Equal("LevelSelector", Application.loadedLevelName);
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
        public void TheBossLevelChosenOnTheLevelSelectorEndsOnTheBossResultScreenWhoseMenuGoesBackCountingItDone()
        {
            // The save of a player who has finished the Kingdom's levels 0 to 6.
            for (int level = 0; level < 7; level++)
                TileMapStates.GetTileMapState(FieldTypes.Kingdom, level).AddStat(new TileMapStat());
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();

            StartToTheMainMenu();
            Click("PlayButton");
            Until(() => GameObject.Find("Kingdom") != null, 600, "the world map did not open");
            Click("Kingdom");
            Until(() => GameObject.Find("Level8") != null, 600, "the Kingdom's level selector did not open");
            Click("Level8");
            Until(() => Application.loadedLevelName == "Level1" && IntroGUI.Initialized && IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming, 1200, "the boss level's intro did not open");
            Press(KeyCode.LeftControl);
            Until(() => !IntroGUI.Instance.IsOpen, 600, "the intro did not close");
            Press(KeyCode.LeftControl);

            // Smorgon's title, then his traps jumped.
            Until(() => BossTitle.Initialized && BossTitle.Instance.Title.text == "Smorgon", 1200, "Smorgon's title did not show");
            foreach (float trap in new[] { 120f, 220f, 320f })
            {
                Until(() => Player.Instance.transform.position.x > trap - 3.5f, 1800, "the knight did not reach the trap at " + trap);
                Input.SetKey(KeyCode.Space, true);
                PlayerLoop.RunFrames(30);
                Input.SetKey(KeyCode.Space, false);
            }
            Until(() => BossResultGUI.Initialized && BossResultGUI.Instance.gameObject.activeSelf, 2400, "the boss result screen did not show");
            Until(() => { Host.Program.Click("Menu"); return Application.loadedLevelName == "LevelSelector"; }, 1200, "the result screen's menu did not go to the level selector");
            Assert.True(TileMapStates.GetTileMapState(FieldTypes.Kingdom, 7).IsCompleted);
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
