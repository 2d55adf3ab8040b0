using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// The screens around a level: pause and resume from the pause menu (and its settings), the
    /// result screen counting the coins and stars with its buttons to the next level and
    /// the shop, and the boss level's result screen.
    /// </summary>
    public class ScreenTests : LevelTest
    {
        static void PressPauseKey()
        {
            Input.PressKey(UserData.GetKey("pause"));
            PlayerLoop.RunFrames(1);
        }

        [Fact]
        public void ThePauseMenuPausesItsSettingsComeAndGoAndItResumes()
        {
            LevelScene scene = KnightTests.Run();
            PressPauseKey();
            scene.Until(() => PauseGUI.Instance.Visible && !PauseGUI.Instance.Transforming, 300, "the pause menu does not open");
            Assert.True(GameManager.isPaused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameControl.CurrentMap.TitleLabel, PauseGUI.Instance.LevelName.text);
            Assert.False(string.IsNullOrEmpty(PauseGUI.Instance.HintText.text));

            // Settings open over the paused game and bring the pause menu back when they close.
            PauseGUI.Instance.transform.Find("Paper/Content/SettingsButton").GetComponent<Button>().onClick.Invoke();
            scene.Until(() => SettingsGUI.Initialized && SettingsGUI.Instance.Visible && !SettingsGUI.Instance.Transforming, 300, "the settings do not open");
            Assert.False(PauseGUI.Instance.Visible);
            Assert.True(GameManager.isPaused);
            Assert.True(SettingsGUI.Instance.GeneralSettingsPage.gameObject.activeSelf);
            SettingsGUI.Instance.ExitButton.onClick.Invoke();
            scene.Until(() => PauseGUI.Instance.Visible && !PauseGUI.Instance.Transforming, 300, "the pause menu does not come back");
            Assert.False(SettingsGUI.Instance.Visible);

            // Its exit resumes the run.
            PauseGUI.Instance.ExitButton.onClick.Invoke();
            scene.Until(() => !PauseGUI.Instance.Visible, 300, "the pause menu does not close");
            Assert.False(GameManager.isPaused);
            scene.Until(() => Time.timeScale == 1f, 120, "the time does not come back");
            Assert.True(GameControl.GameStarted);

            // The pause key pauses and resumes too, and a ramp of the level's (a boss's chase) goes on
            // after it.
            float ramp = 0f;
            GameManager.FrameEnumerator(1f, t => ramp = t);
            PressPauseKey();
            scene.Until(() => PauseGUI.Instance.Visible && !PauseGUI.Instance.Transforming, 300, "the pause key does not pause");
            PressPauseKey();
            scene.Until(() => !PauseGUI.Instance.Visible && !GameManager.isPaused, 300, "the pause key does not resume");
            scene.Until(() => ramp == 1f, 120, "the pause stopped the level's ramp");
            scene.AssertNoErrors();
        }

        static LevelScene FinishLevel(int coins)
        {
            LevelScene scene = KnightTests.Run();
            // He halts where he is, before the level's own coins.
            Player.SetMovementSpeed(0);
            for (int i = 0; i < coins; i++)
                scene.Place<Coin>("Terrain_Elements/Coin", ElemType.Coin, 2 + i).SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            GameControl.EndLevel();
            // The end's fireworks last until the coins have flown to the counter.
            PlayerLoop.RunFrames(150);
            GameControl.FireWorkEnded();
            return scene;
        }

        static bool ButtonsShown()
        {
            CloseUnlockNotice();
            return ResultGUI.Instance.transform.Find("Paper/Next").gameObject.activeSelf;
        }

        [Fact]
        public void TheResultScreenCountsTheCoinsAndStarsAndItsNextButtonLoadsTheNextLevel()
        {
            LevelScene scene = FinishLevel(coins: 5);
            int levelCoins = GameControl.CurrentLevelStat.Coins;
            scene.Until(() => ButtonsShown(), 1800, "the result screen's buttons do not come");
            scene.Until(() => ResultGUI.Instance.CollectedGoldLabel.Value == levelCoins, 300, "the collected coins do not count up");
            Assert.Equal(UserData.TotalCoins, ResultGUI.Instance.TotalGoldGoldLabel.Value);
            Assert.Equal(GameControl.CurrentMap.ResultLabel, ResultGUI.Instance.LevelName.text);
            // The first star needs only the level's end; the run earns no other.
            Assert.Equal(1, GameControl.CurrentLevelState.StarCount);
            Assert.True(ResultGUI.Instance.Star1.Image.IsOn);
            Assert.False(ResultGUI.Instance.Star2.Image.IsOn);
            scene.AssertNoErrors();

            int level = UserData.SelectedLevel;
            ResultGUI.Instance.transform.Find("Paper/Next").GetComponent<Button>().onClick.Invoke();
            scene.Until(() => GameManager.NextScene == "Level1", 300, "the next level does not load");
            Assert.Equal(level + 1, UserData.SelectedLevel);
        }

        [Fact]
        public void TheResultScreensShopButtonGoesToTheShopOnceItIsOpen()
        {
            LevelScene scene = FinishLevel(coins: 1);
            // The notice of the magnet it unlocks waits for a new press: the charge key still held
            // from the run does not close it unseen.
            Input.SetKey(KeyCode.LeftControl, true);
            scene.Until(UnlockNoticeShows, 1800, "the magnet's notice does not show");
            PlayerLoop.RunFrames(120);
            Assert.True(UnlockNoticeShows(), "the held key closes the notice");
            Input.SetKey(KeyCode.LeftControl, false);
            scene.Until(() => ButtonsShown(), 1800, "the result screen's buttons do not come");
            scene.AssertNoErrors();
            ResultGUI.Instance.transform.Find("Paper/Shop").GetComponent<Button>().onClick.Invoke();
            // The level done, the Kingdom's level 1, is the one that opens the shop.
            Assert.True(Shop.Store.Unlocked);
            scene.Until(() => GameManager.NextScene == "MarketMenu", 300, "the shop does not load");
        }

        [Fact]
        public void ABossLevelsResultScreenDropsTheStatueCountsAndGoesToTheMenu()
        {
            LevelScene scene = KnightTests.Run();
            Player.SetMovementSpeed(0);
            scene.Place<Coin>("Terrain_Elements/Coin", ElemType.Coin, 2).SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            GameControl.EndLevel();
            PlayerLoop.RunFrames(150);
            // The map is the field's boss level.
            GameControl.CurrentMap.LevelIndex = 7;
            GameControl.FireWorkEnded();

            BossResultGUI screen = BossResultGUI.Instance;
            Assert.True(screen.gameObject.activeSelf);
            scene.Until(() => screen.KnightStatue.Image.enabled, 600, "the statue does not fall");
            scene.Until(() => screen.TotalGoldGoldLabel.Value == UserData.TotalCoins && screen.CollectedGoldLabel.Value == GameControl.CurrentLevelStat.Coins, 600, "the coins do not count up");
            PlayerLoop.RunFrames(5);
            scene.AssertNoErrors();

            screen.MenuButton.onClick.Invoke();
            scene.Until(() => !screen.gameObject.activeSelf, 300, "the boss result screen stays");
            scene.Until(() => GameManager.NextScene == "LevelSelector", 300, "the menu does not load");
        }
    }
}
