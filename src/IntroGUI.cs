/*
 * Intro panel that fills in the current level's goal, motivation, icon and title, and fades in the
 * attack and pause controls as it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/IntroGUI")]
public class IntroGUI : BasePergamenGUI<IntroGUI>
{
    public Image HintIcon;
    public Text Goal;
    public Text Motivation;
    public Text LevelName;

    protected override void OnShow()
    {
        base.OnShow();
        // Matches by GameObject name, so renaming these objects stops them from fading in.
        IngameGUI.FadeIn((c) => c.name == "AttackButton" || c.name == "PauseButton" || c.name == "AttackButtonText", 1, .5f);

        Goal.text = CurrentSection.CurrentLevel.IntroMessage.Goal;
        Motivation.text = CurrentSection.CurrentLevel.IntroMessage.Motivation;
        HintIcon.sprite = CurrentSection.CurrentLevel.IntroMessage.Icon;
        LevelName.text = GameControl.CurrentMap.TitleLabel;
    }

    protected override void OnHide()
    {
        base.OnHide();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Picks the section by casting UserData.SelectedField to an int index.
    /// </summary>
    public static Section CurrentSection
    {
        get
        {
            return Levels.Instance.Sections[(int)UserData.SelectedField];
        }
    }
}
