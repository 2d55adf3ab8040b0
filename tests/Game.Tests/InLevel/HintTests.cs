using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// Hints and tutorials: a hint opens its parchment and closes on a key; the finger tutorial's
    /// first sequence points at each of its steps until the last one is done; the menu's
    /// achievements parchment lists the achievements.
    /// </summary>
    public class HintTests : LevelTest
    {
        [Fact]
        public void AHintOpensItsParchmentAndClosesOnAKey()
        {
            LevelScene scene = KnightTests.Run();
            int opened = 0, closing = 0, closed = 0;
            Hint.Instance.OnPaperStartedToOpen += () => opened++;
            Hint.Instance.OnPaperStartedToClosed += () => closing++;
            Hint.Instance.OnPaperClosed += () => closed++;

            // The second tutorial shows its picture full screen.
            TutorialDescription tutorial = Tutorials.Instance.Elements[1];
            Hint.OpenPaper(tutorial);
            scene.Until(() => Hint.Instance.Pergamen.Amount == 0f, 300, "the parchment does not open");
            Assert.Equal(1, opened);
            Assert.True(Hint.Instance.FullScreenImage.enabled);
            Assert.False(Hint.Instance.Icon.enabled);
            Assert.Equal(tutorial.Description.Value, Hint.Instance.Description.text);

            // It waits for a key.
            PlayerLoop.RunFrames(30);
            Assert.Equal(0, closing);
            Input.SetKey(KeyCode.Space, true);
            scene.Until(() => closed == 1, 300, "the parchment does not close");
            Input.SetKey(KeyCode.Space, false);
            Assert.Equal(1, closing);
            Assert.False(Hint.Instance.gameObject.activeSelf);
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheTutorialsBugabooIsCaughtByAChargeAndItsFirstHintShowsInPlay()
        {
            // The tutorial is the Kingdom's first level, played from its shipped map.
            LevelScene scene = Play(FieldTypes.Kingdom, 0);
            System.Func<float> x = () => Player.Instance.transform.position.x;
            scene.Until(() => x() > 59.3f, 1200, "the knight did not reach the gap");
            Hold(KeyCode.Space, 30);

            // The Bugaboo runs ahead of him; his charge catches it.
            Bugaboo bugaboo = scene.Spawned<Bugaboo>();
            scene.Until(() => bugaboo.transform.position.x - x() < 3f, 1200, "the knight did not catch up with the Bugaboo");
            Hold(KeyCode.LeftControl, 30);
            Assert.True(GameControl.CurrentLevelStat.BugabooFound, "the charge did not catch the Bugaboo");

            // The next phase brings the first tutorial's hint, the attack held back; a key closes it.
            scene.Until(() => Hint.Instance.gameObject.activeSelf && Hint.Instance.Pergamen.Amount == 0f, 900, "the hint did not show");
            Assert.Equal(Tutorials.Instance.Elements[0].Description.Value, Hint.Instance.Description.text);
            Assert.False(ControllGUI.CanPressAttackButton);
            Input.SetKey(KeyCode.Space, true);
            scene.Until(() => !Hint.Instance.gameObject.activeSelf, 300, "the hint did not close");
            Input.SetKey(KeyCode.Space, false);
            Assert.True(ControllGUI.CanPressJumpButton);
            scene.AssertNoErrors();
        }

        static TutorialSequenceElement Step(Transform canvas, int step, bool final)
        {
            var go = new GameObject("Step" + step, typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(canvas, false);
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            var element = go.AddComponent<TutorialSequenceElement>();
            element.SequenceID = 0;
            element.Step = step;
            element.Final = final;
            element.Text = new LanguageKey("tutorial_shop_step" + step);
            element.Offset = new Vector2(step, 0);
            return element;
        }

        [Fact]
        public void TheFingerTutorialsFirstSequenceRunsStepByStep()
        {
            // The shop's screen, with the two steps of the first sequence (buying the magnet).
            Canvas canvas = ScreenSpaceCanvas.DefaultCanvas;
            TutorialSequenceElement first = Step(canvas.transform, 0, false);
            TutorialSequenceElement second = Step(canvas.transform, 1, true);
            second.gameObject.SetActive(true);
            // The magnet is locked, and the sequence can't show, until the shop opens.
            Assert.False(TutorialSequenceManager.SequenceCanShow(0));
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1).AddStat(new TileMapStat());
            Assert.True(TutorialSequenceManager.SequenceCanShow(0));

            // The first step shows: the sequence starts and the finger points at it.
            first.gameObject.SetActive(true);
            PlayerLoop.RunFrames(2);
            Assert.Equal(0, TutorialSequenceManager.ActiveSequenceID);
            Assert.True(FingerHintGUI.Instance.gameObject.activeSelf);
            Assert.Equal(new LanguageKey("tutorial_shop_step0").Value, FingerHintGUI.Instance.HintText.text);
            // It locks the canvases but for its step's.
            Assert.False(OverlayCanvas.Instance.GetComponent<CanvasGroup>().interactable);

            // Its button done, the finger moves to the next step.
            first.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, TutorialSequenceManager.CurrentStep);
            Assert.True(FingerHintGUI.Instance.gameObject.activeSelf);
            Assert.Equal(new LanguageKey("tutorial_shop_step1").Value, FingerHintGUI.Instance.HintText.text);

            // The last step ends the sequence, which is not shown again.
            second.GetComponent<Button>().onClick.Invoke();
            Assert.False(FingerHintGUI.Instance.gameObject.activeSelf);
            Assert.Equal(-1, TutorialSequenceManager.ActiveSequenceID);
            Assert.False(TutorialSequenceManager.SequenceCanShow(0));
            // Its end releases the canvases.
            Assert.True(OverlayCanvas.Instance.GetComponent<CanvasGroup>().interactable);
            Assert.True(canvas.GetComponent<CanvasGroup>().interactable);
        }

        [Fact]
        public void TheAchievementsParchmentListsTheAchievementsAndClosesBackToTheMenu()
        {
            Achievements.Consume(AchievementCategoryType.Die_Fall, 1);
            bool back = false;
            AchievementsPanelGUI.Show(useFade: true, useIntro: true, hideAction: () => back = true);
            Assert.True(PlayerLoop.RunUntil(() => AchievementsPanelGUI.Instance.Visible && !AchievementsPanelGUI.Instance.Transforming, 300));

            Transform list = AchievementsPanelGUI.Instance.Content;
            var rows = new System.Collections.Generic.List<Transform>();
            for (int i = 0; i < list.childCount; i++)
                if (list.GetChild(i).gameObject.activeSelf)
                    rows.Add(list.GetChild(i));
            Assert.Equal(Achievements.Instance.AchievementList.Count, rows.Count);
            // The completed one shows its description and a full bar.
            int fall = Achievements.Instance.AchievementList.FindIndex(a => a.ID == "first_fall");
            Assert.Equal(1f, rows[fall].Find("Progress").GetComponent<Image>().fillAmount);
            Assert.Equal(Achievements.Instance.AchievementList[fall].Description.Value, rows[fall].Find("Description").GetComponent<Text>().text);

            AchievementsPanelGUI.Instance.ExitButton.onClick.Invoke();
            Assert.True(PlayerLoop.RunUntil(() => back, 300));
            Assert.False(AchievementsPanelGUI.Instance.IsOpen);
        }
    }
}
