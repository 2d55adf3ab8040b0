using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            TutorialSequenceManager.ActiveSequenceID = -1;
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

        /// <summary>
        /// The save of a player who has finished the field's first levels (and seen the cutscene
        /// after the Kingdom's first), as the next start reads it.
        /// </summary>
        static void SaveWithLevelsDone(FieldTypes field, int levels)
        {
            for (int level = 0; level < levels; level++)
                TileMapStates.GetTileMapState(field, level).AddStat(new TileMapStat());
            BrisabexData.Instance.SeenCutScenes.Add("cutscene_kingdom_name");
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();
        }

        /// <summary>From the main menu, through the world map and the Kingdom's level selector, the level shown as LevelN.</summary>
        void ChooseKingdomLevel(int number)
        {
            Click("PlayButton");
            Until(() => GameObject.Find("Kingdom") != null, 600, "the world map did not open");
            Click("Kingdom");
            Until(() => GameObject.Find("Level" + number) != null, 600, "the Kingdom's level selector did not open");
            Click("Level" + number);
        }

        /// <summary>At the level's intro: attack closes it, then starts the run.</summary>
        void StartTheRun()
        {
            Until(() => Application.loadedLevelName == "Level1" && IntroGUI.Initialized && IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming, 1200, "the level's intro did not open");
            Press(KeyCode.LeftControl);
            Until(() => !IntroGUI.Instance.IsOpen, 600, "the intro did not close");
            Press(KeyCode.LeftControl);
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
            typeof(AdHandler).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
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
            // A banner is asked for at the start and shown when it comes; it fails, and is asked for again.
            Assert.Contains("Showing Admob coordinator off", log);
            int requests = log.Count(line => line.StartsWith("AdMob RequestBannerAd"));
            Assert.Equal(1, requests);
            PlayerLoop.RunFrames(660);
            Assert.Equal(2, log.Count(line => line.StartsWith("AdMob RequestBannerAd")));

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
        public void ALevelChosenOnTheWorldMapIsPlayedPausedAndFinishedAndQuitOnItsResultTheNextStartFindsItsSave()
        {
            StartToTheMainMenu();
            ChooseKingdomLevel(1);
            StartTheRun();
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
            Hold(KeyCode.Space, 30);
            Until(() => Player.Instance.transform.position.x > 67f, 120, "the knight did not cross the gap");
            Assert.True(Player.isAlive && Player.Instance.transform.position.y > -1f, "the knight fell into the gap");

            // The tutorial's first hint holds his jump back until a key closes it; then he jumps the gap at 330.
            Until(() => Hint.Initialized && Hint.Instance.gameObject.activeSelf && Hint.Instance.Pergamen.Amount == 0f, 1200, "the tutorial's hint did not show");
            Input.SetKey(KeyCode.Space, true);
            Until(() => !Hint.Instance.gameObject.activeSelf, 300, "the tutorial's hint did not close");
            Input.SetKey(KeyCode.Space, false);
            // The camera's ground ray, 20 ahead of him, meets the ground or the gap's death trigger.
            float highest = 0f;
            Until(() =>
            {
                highest = Mathf.Max(highest, Camera.main.transform.position.y);
                return Player.Instance.transform.position.x > 329.3f;
            }, 1800, "the knight did not reach the second gap");
            Hold(KeyCode.Space, 30);
            Assert.True(highest < 10f, "the camera rose to " + highest);

            Until(() => GameObject.Find("Menu") != null && GameObject.Find("Menu").GetComponent<HerpElement>().isOn, 3600, "the level did not finish");
            int coins = UserData.TotalCoins;
            Assert.True(coins > 1000);
            // Quitting on the result screen keeps the level: the app is paused, and saves, before it quits.
            Quit();

            StorageManager.ClearAll();
            PlayerLoop.Reset();
            StartToTheMainMenu();
            Assert.Equal(coins, UserData.TotalCoins);
            Click("PlayButton");  // the cutscene due after the Kingdom's first level plays on the way
            Until(() => GameObject.Find("Kingdom") != null, 1800, "the world map did not open");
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
            Click("PlayButton");  // the cutscene due after the Kingdom's first level plays on the way
            Until(() => GameObject.Find("Forest") != null, 1800, "the world map did not open");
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
            Click("PlayButton");  // the cutscene due after the Kingdom's first level plays on the way
            Until(() => GameObject.Find("Kingdom") != null, 1800, "the world map did not open");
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
        public void OnceTheSecondLevelIsDoneTheShopOpensWithItsItemsAndTheFingerTutorialLeadsToTheMagnetWorn()
        {
            SaveWithLevelsDone(FieldTypes.Kingdom, 2);

            StartToTheMainMenu();
            Click("PlayButton");
            Until(() => GameObject.Find("Kingdom") != null, 600, "the world map did not open");
            Click("Kingdom");
            // The finger tutorial's first steps: the level selector's shop door, then the shop's Buy tab.
            Until(() => GameObject.Find("Shop") != null && FingerHintGUI.Instance.gameObject.activeSelf, 600, "the finger did not point at the shop's door");
            Assert.Equal("Visit the shop", FingerHintGUI.Instance.HintText.text);
            Click("Shop");
            Until(() => Application.loadedLevelName == "MarketMenu" && GameObject.Find("Buy") != null && TutorialSequenceManager.CurrentStep == 1 && FingerHintGUI.Instance.gameObject.activeSelf, 600, "the finger did not point at the shop's Buy tab");
            Assert.Equal("Buy new gear here", FingerHintGUI.Instance.HintText.text);
            // The first screen takes a click once it has come in.
            Until(() => GameObject.Find("BuyButton") != null || !Host.Program.Click("Buy"), 600, "the shop's items did not show");
            Assert.NotNull(GameObject.Find("BuyButton"));
            Assert.Equal(2, TutorialSequenceManager.CurrentStep);

            // The next steps: the magnet's row (its description), its Buy button, back beside the
            // list, the Equip tab, its slot and the magnet's row there, which the sequence ends on.
            Func<string, bool> points = text => FingerHintGUI.Instance.gameObject.activeSelf && FingerHintGUI.Instance.HintText.text == text;
            Click("Equipment");
            Until(() => points("Tap the item to see what it does"), 120, "the finger did not point at the magnet's row");
            Assert.True(Host.Program.Hold("Row"));
            Until(() => points("Buy it here"), 120, "the finger did not point at the magnet's Buy button");
            Click("Row/BuyButton");
            Until(() => points("Tap beside the list to go back"), 120, "the finger did not point beside the list");
            Click("Buy(Clone)");
            Until(() => points("Now equip what you bought"), 120, "the finger did not point at the Equip tab");
            Until(() => GameObject.Find("Slot1") != null || !Host.Program.Click("Equip"), 600, "the Equip tab did not open");
            Until(() => points("Choose the slot for it"), 120, "the finger did not point at the equipment's slot");
            Click("Slot1/Base");
            Until(() => points("Tap the item to equip it"), 120, "the finger did not point at the magnet to wear");
            Click("Row");
            Assert.Equal(8, Inventory.CurrentSlot1.ItemID);
            Assert.Equal(-1, TutorialSequenceManager.ActiveSequenceID);
            Assert.Contains(0, BrisabexData.Instance.TutorialSequences);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void TheKingdomsThirdLevelIsPlayedThroughItsEnemyPickupGoldCollectibleAndPegasusZone()
        {
            SaveWithLevelsDone(FieldTypes.Kingdom, 2);

            StartToTheMainMenu();
            ChooseKingdomLevel(3);
            StartTheRun();
            Until(() => GameControl.GameStarted, 600, "the run did not start");

            // The wild boar and its rider come at him: his charge beats both, with their coins.
            Until(() => Player.Instance.transform.position.x > 25f, 600, "the knight did not reach the boar");
            Input.SetKey(KeyCode.LeftControl, true);
            PlayerLoop.RunFrames(45);
            Input.SetKey(KeyCode.LeftControl, false);
            Assert.True(Player.isAlive, "the boar killed the knight");
            Assert.Equal(2, GameControl.CurrentEnemiesKilled);

            // The gold, the collectible, the hourglass's slow motion.
            Until(() => CollectiblesGUI.Instance.Icons[(int)CollectibleType.Special1].IsOn, 900, "the collectible was not found");
            Until(() => Time.timeScale < 1f, 600, "the hourglass did not slow the game");
            // Here the edge-mask ground's collider carries him.
            RaycastHit2D ground = Physics2D.Raycast(Player.Instance.transform.position + Vector3.up, Vector2.down, 2f, 1 << 9);
            Assert.NotNull(ground.collider.GetComponent<Ground2DEdgeMask>());

            // He jumps the barrel bomb, lands on the trampoline, which throws him up over the fire,
            // and his charge beats the enemy that can't be landed on.
            Func<float> x = () => Player.Instance.transform.position.x;
            Until(() => x() > 167.5f, 1200, "the knight did not reach the barrel bomb");
            Hold(KeyCode.Space, 30);
            Until(() => x() > 178.3f, 600, "the knight did not reach the trampoline");
            Hold(KeyCode.Space, 30);
            float top = 0;
            Until(() => { top = Mathf.Max(top, Player.Instance.transform.position.y); return x() > 192f; }, 600, "the knight did not pass the fire");
            Assert.True(top > 4f, "the trampoline did not throw him up");
            Until(() => x() > 200f, 600, "the knight did not reach the unlandable enemy");
            int killed = GameControl.CurrentEnemiesKilled;
            Hold(KeyCode.LeftControl, 45);
            Assert.True(Player.isAlive, "the barrel bomb, the fire or the unlandable enemy killed the knight");
            Assert.Equal(killed + 1, GameControl.CurrentEnemiesKilled);

            // Then the Pegasus zone.
            Until(() => Player.IsPegasus, 3000, "the knight did not ride Pegasus");
            // He flies over the cloud bank that drifts in it.
            Until(() => x() > 232.5f, 600, "the knight did not reach the cloud");
            Hold(KeyCode.Space, 20);
            Until(() => !Player.IsPegasus, 900, "the Pegasus zone did not end");
            Until(() => GameObject.Find("Menu") != null && GameObject.Find("Menu").GetComponent<HerpElement>().isOn, 3600, "the level did not finish");
            Assert.True(TileMapStates.GetTileMapState(FieldTypes.Kingdom, 2).Completed(MapRewardSettingEnum.Collectible1));
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        /// <summary>Holds a key for the given frames, as the host's key command does.</summary>
        [Fact]
        public void AForestLevelOpenedFromTheSettingsIsPlayedThroughItsEnemiesTrapsAndPickups()
        {
            // The control page's unlock opens every level (and marks the cutscenes seen).
            StartToTheMainMenu();
            Click("SettingsButton");
            Until(() => GameObject.Find("PageButton") != null, 600, "the settings did not open");
            Click("PageButton");
            Until(() => GameObject.Find("UnlockButton") != null, 600, "the control page did not open");
            Click("UnlockButton");
            Click("ExitButton");
            Until(() => GameObject.Find("PlayButton") != null, 600, "the settings did not close");
            Click("PlayButton");
            Until(() => GameObject.Find("Forest") != null, 600, "the world map did not open");
            PlayerLoop.RunFrames(100);
            Click("Forest");
            Until(() => GameObject.Find("Level3") != null, 600, "the Forest's level selector did not open");
            Click("Level3");
            Until(() => Application.loadedLevelName == "Level1" && IntroGUI.Initialized && IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming, 1200, "the level's intro did not open");
            // The shared map shows the level's own number.
            Assert.Equal("Forest - 3", IntroGUI.Instance.LevelName.text);
            Press(KeyCode.LeftControl);
            Until(() => !IntroGUI.Instance.IsOpen, 600, "the intro did not close");
            Press(KeyCode.LeftControl);
            Until(() => GameControl.GameStarted, 600, "the run did not start");
            Func<float> x = () => Player.Instance.transform.position.x;

            // The ghost potion takes him through the hawk.
            Until(() => x() > 30f, 600, "the knight did not reach the ghost potion");
            Assert.Equal(41, Equipment.CurrentPickup.ItemID);
            // The flying enemy and the raven are beaten by a charge, each with its flying score.
            Until(() => x() > 103f, 900, "the knight did not reach the flying enemy");
            Hold(KeyCode.LeftControl, 60);
            Assert.True(Player.isAlive, "the flying enemy killed the knight");
            Assert.Equal(1, GameControl.CurrentEnemiesKilled);
            Assert.True(FlyingScoresGUI.Instance.Prefab.gameObject.activeSelf);
            Assert.StartsWith("+", FlyingScoresGUI.Instance.Prefab.text);
            Until(() => x() > 139f, 600, "the knight did not reach the raven");
            Hold(KeyCode.LeftControl, 50);
            Assert.Equal(2, GameControl.CurrentEnemiesKilled);
            // The hanging trap has dropped to the path as it came into view: he jumps it.
            var trap = UnityEngine.Object.FindObjectOfType<HangingTrap>();
            Assert.True(trap.transform.position.y < 1f, "the hanging trap did not drop");
            Until(() => x() > 170.5f, 600, "the knight did not reach the hanging trap");
            Hold(KeyCode.Space, 30);
            // The quake hammer's quake beats the spike, the spider and the briar on the way.
            Until(() => x() > 225f, 900, "the knight did not pass the briar");
            Assert.True(Player.isAlive, "the knight did not pass the trap, the spike, the spider and the briar");
            Assert.False(UnityEngine.Object.FindObjectOfType<ForestBriar>().GetComponent<Collider2D>().enabled);
            // The cursed coin pushes the coins after it away; the log is beaten by a charge.
            Until(() => x() > 237f, 600, "the knight did not reach the cursed coin");
            Assert.Equal(42, Equipment.CurrentPickup.ItemID);
            Assert.True(AntiCoinMagnet.Instance.GetComponent<Collider2D>().enabled);
            Until(() => x() > 252f, 600, "the knight did not reach the rolling log");
            Hold(KeyCode.LeftControl, 45);
            // His attack cuts the thread of the larva that hangs in his way, and it falls, beaten.
            Until(() => x() > 291f, 600, "the knight did not reach the larva");
            int killed = GameControl.CurrentEnemiesKilled;
            int kills = BrisabexData.Instance.AchievementTypeCount[AchievementCategoryType.Kill_Live];
            Hold(KeyCode.LeftControl, 10);
            Until(() => x() > 306f, 300, "the knight did not pass the larva");
            Assert.True(Player.isAlive, "the larva killed the knight");
            Assert.Equal(killed + 1, GameControl.CurrentEnemiesKilled);
            Assert.Equal(kills + 1, BrisabexData.Instance.AchievementTypeCount[AchievementCategoryType.Kill_Live]);
            // The bridge carries him over the gap down to the lower ground, where he jumps onto the
            // ogre, who throws him up.
            Until(() => x() > 330f, 300, "the knight did not cross the bridge");
            Assert.True(Player.isAlive && Player.Instance.transform.position.y > -5f, "the bridge did not carry the knight");
            Until(() => x() > 349.3f, 300, "the knight did not reach the ogre");
            Hold(KeyCode.Space, 30);
            Until(() => Player.Instance.transform.position.y > -1f, 120, "the ogre did not throw the knight up");
            // The result screen first shows the magnet that the unlocked levels opened, until a key.
            Until(() =>
            {
                CloseUnlockNotice();
                return GameObject.Find("Menu") != null && GameObject.Find("Menu").GetComponent<HerpElement>().isOn;
            }, 3600, "the level did not finish");
            Assert.True(TileMapStates.GetTileMapState(FieldTypes.Forest, 2).Completed(MapRewardSettingEnum.Collectible1));
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        /// <summary>Runs frames until the condition holds, clicking the cloud-save warning's Cancel whenever it shows.</summary>
        void UntilPastTheWarning(Func<bool> condition, int frames, string what)
        {
            Until(() => condition() || (Host.Program.Click("Cancel") && false), frames, what);
        }

        [Fact]
        public void ACutsceneDueAfterALevelPlaysOnceOnTheWayAndTheGalleryPlaysASeenOneButNotALockedOne()
        {
            // The save of a player who has finished the Kingdom's first level.
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            BrisabexData.SaveLocal();
            StorageManager.ClearAll();

            var scenes = new List<string>();
            Func<bool> track = () =>
            {
                if (scenes.Count == 0 || scenes[scenes.Count - 1] != Application.loadedLevelName) scenes.Add(Application.loadedLevelName);
                return false;
            };
            Host.Program.Start();
            UntilPastTheWarning(() => track() || scenes.Contains("CutScene") && Application.loadedLevelName == "MainMenu" && GameObject.Find("PlayButton") != null, 3600, "the main menu did not open");
            Assert.Equal(new[] { "Startup", "Logo", "MainMenu", "CutScene", "MainMenu" }, scenes.Where(scene => scene != "Loading"));
            Assert.Contains("cutscene_kingdom_name", BrisabexData.Instance.SeenCutScenes);

            Click("CinematicButton");
            Until(() => CinematicGUI.Instance.Title.text == "The Kingdom" && GameObject.Find("Content/PlayButton") != null, 600, "the gallery did not open");
            // The gallery takes clicks once it has come in.
            PlayerLoop.RunFrames(30);
            Click("Content/PlayButton");
            Until(() => Application.loadedLevelName == "CutScene", 600, "the gallery did not play the cutscene");
            Until(() => GameObject.Find("Label") != null && GameObject.Find("Label").GetComponent<Text>().text == "The knight has cleared the first road of the Kingdom", 300, "the cutscene's first page did not show");
            UntilPastTheWarning(() => Application.loadedLevelName == "MainMenu" && GameObject.Find("CinematicButton") != null, 3600, "the cutscene did not go back to the main menu");

            // The next cutscene, after the Forest's first level, is locked: its lock shows and it can't be played.
            Click("CinematicButton");
            Until(() => CinematicGUI.Instance.Title.text == "The Kingdom" && GameObject.Find("Content/Next") != null, 600, "the gallery did not open");
            PlayerLoop.RunFrames(30);
            Click("Content/Next");
            Until(() => CinematicGUI.Instance.Title.text == "The Forest", 120, "the gallery did not turn to the next cutscene");
            Assert.True(CinematicGUI.Instance.Lock.enabled);
            Assert.Null(GameObject.Find("Content/PlayButton"));

            // The cutscene seen is not shown again on the way.
            PlayerLoop.RunFrames(30);
            Click("BackButton");
            Until(() => GameObject.Find("PlayButton") != null, 600, "the gallery did not close");
            scenes.Clear();
            Click("PlayButton");
            Until(() => track() || Application.loadedLevelName == "PlayMenu", 600, "the world map did not open");
            Assert.DoesNotContain("CutScene", scenes);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void TheControlPageRebindsAttackToAFreeKeyAndTheLevelObeysIt()
        {
            StartToTheMainMenu();
            Click("SettingsButton");
            Until(() => GameObject.Find("PageButton") != null, 600, "the settings did not open");
            Click("PageButton");
            Assert.Equal("Left Control", GameObject.Find("AttackKey").GetComponent<Text>().text);
            Click("AttackButton");
            Press(KeyCode.LeftAlt);
            Assert.Equal(KeyCode.LeftAlt, UserData.GetKey("attack"));
            Assert.Equal("Left Alt", GameObject.Find("AttackKey").GetComponent<Text>().text);
            // A key that another action has is refused.
            Click("JumpButton");
            Press(KeyCode.LeftAlt);
            Assert.Equal(KeyCode.Space, UserData.GetKey("jump"));
            Assert.Equal("Space", GameObject.Find("JumpKey").GetComponent<Text>().text);
            Click("ExitButton");

            Until(() => GameObject.Find("PlayButton") != null, 600, "the settings did not close");
            ChooseKingdomLevel(1);
            Until(() => Application.loadedLevelName == "Level1" && IntroGUI.Initialized && IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming, 1200, "the level's intro did not open");
            Press(KeyCode.LeftControl);
            PlayerLoop.RunFrames(60);
            Assert.True(IntroGUI.Instance.IsOpen);
            Press(KeyCode.LeftAlt);
            Until(() => !IntroGUI.Instance.IsOpen, 600, "the intro did not close");
            Press(KeyCode.LeftAlt);
            Until(() => GameControl.GameStarted, 600, "the run did not start");
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void TheDeveloperToolsSceneSetsTheCoinsAndSavesThem()
        {
            // As the editor plays the scene open in it.
            Host.Program.Start("DeveloperTools");
            PlayerLoop.RunFrames(2);
            Assert.Contains(new KeyValuePair<string, string>("field", UserData.TotalCoins.ToString()), GUI.Drawn);
            Assert.True(GUI.Type("5000"));
            PlayerLoop.RunFrame();
            Assert.Equal(5000, UserData.TotalCoins);
            Click("Save and Back");
            Until(() => Application.loadedLevelName == "PlayMenu", 600, "the world map did not open");

            StorageManager.ClearAll();
            Assert.Equal(5000, UserData.TotalCoins);
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }

        [Fact]
        public void ShowLogShowsTheLogAndHidesItAgain()
        {
            StartToTheMainMenu();
            Assert.DoesNotContain(GUI.Drawn, control => control.Key == "area");
            Click("Show Log");
            PlayerLoop.RunFrame();
            Assert.Contains(GUI.Drawn, control => control.Key == "area" && control.Value.Contains("StartSync"));
            Click("Show Log");
            PlayerLoop.RunFrame();
            Assert.DoesNotContain(GUI.Drawn, control => control.Key == "area");
        }

        [Fact]
        public void TheShopShowsTheCurrenciesAndTheInAppPanelSellsABundle()
        {
            SaveWithLevelsDone(FieldTypes.Kingdom, 2);

            StartToTheMainMenu();
            Click("ShopButton");
            Until(() => Application.loadedLevelName == "MarketMenu" && GameObject.Find("TokensButton") != null && !ShopGUIHolder.translating, 600, "the shop's top bar did not show");
            Func<string, string> text = name => GameObject.Find(name).GetComponent<Text>().text;
            int coins = UserData.TotalCoins, lives = UserData.TotalLives;
            Assert.Equal(coins.ToCoinFormattedString(), text("Coins"));
            Assert.Equal("0", text("Tokens"));
            Assert.Equal(lives.ToCoinFormattedString(), text("Lives"));

            Click("TokensButton");
            Until(() => GameObject.Find("LivesCount") != null, 600, "the in-app panel did not open");
            Assert.Equal(new[] { "Lives", "Tokens", "Coins" }, ShopInAppGUI.Instance.GetComponentsInChildren<InAppSwitcherItemGUI>().Select(row => row.Title.text));
            // The lives bundle, paid with coins.
            Click("Row/PriceButton");
            Assert.Equal((coins - 500).ToCoinFormattedString(), text("Coins"));
            Assert.Equal((lives + 5).ToCoinFormattedString(), text("Lives"));
            Assert.Equal((lives + 5).ToString(), text("LivesCount"));
            Assert.True(errors.Count == 0, string.Join("\n---\n", errors));
        }
    }
}
