/*
 * Pause panel that pauses the game on show, resumes it on close, and fades the HUD out and back
 * in. The restart, level map and shop buttons need two presses. The first press shows a warning
 * bubble at the button and stores the matching action in currentDescriptionAction. A second press
 * while that action is stored runs it. Dismissing the bubble clears the stored action, so the next
 * press warns again.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;
using System.Linq;
using System;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/PauseGUI")]
public class PauseGUI : BasePergamenGUI<PauseGUI>
{
    public Text LevelName;
    public Image HintImage;
    public Text HintText;

    /// <summary>
    /// Action waiting for confirmation. It is compared against OnRestart, OnShop or OnLevelMap to
    /// decide whether a press confirms.
    /// </summary>
    System.Action currentDescriptionAction;

    public Button ShopButton;
    public Button MenuButton;

    /// <summary>
    /// Restart and level map hide the panel first and do their work in the hide callback.
    /// </summary>
    System.Action OnRestart = () =>
    {
        Hide(custom: () => { GameControl.RestartCurrentLevel(); });
    };

    /// <summary>
    /// If the store is locked, shows the closed-shop warning at the mouse position with parallax
    /// turned off, and the panel stays open. ShopBackground.FieldType is set straight away, while
    /// the other fields are set in the hide callback.
    /// </summary>
    System.Action OnShop = () =>
    {
        if (Shop.Store.Unlocked)
        {
            Hide(custom: () =>
            {
                ShopBaseGUI.FromLevelSelector = true;
                LevelSelector.FieldType = UserData.SelectedField;
                SceneManager.LoadLevel("MarketMenu", true);
            });
            ShopBackground.FieldType = UserData.SelectedField;
        }
        else
        {
            DescriptionGUIBase<DescriptionGUI>.Open(Camera.main.ScreenToViewportPoint(Input.mousePosition), DescriptionGUIBase<DescriptionGUI>.DismissType.NextDown, LanguageManager.Get("warning_shop_closed"), null, null, null);
            DescriptionGUI.Instance.parallax.enabled = false;
        }
    };

    System.Action OnLevelMap = () =>
    {
        Hide(custom: () => { SceneManager.LoadLevel("LevelSelector", true); });
    };

    protected override void OnShow()
    {
        base.OnShow();
        // Each show resets both buttons to interactable and fully opaque.
        GameManager.Pause();
        ShopButton.interactable = true;
        MenuButton.interactable = true;
        ShopButton.GetComponent<CanvasGroup>().alpha = 1;
        MenuButton.GetComponent<CanvasGroup>().alpha = 1;
    }

    protected override void OnClose()
    {
        base.OnClose();
        GameManager.Resume(1f);
        IngameGUI.FadeInAll();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        IngameGUI.FadeOutAll();
    }

    protected override void init()
    {
        base.init();
        LevelName.text = GameControl.CurrentMap.TitleLabel;
        // Random.Range with int bounds excludes the upper bound, so the index is valid whenever
        // there is at least one hint. The same index picks both text and icon, so they match.
        var rand = UnityEngine.Random.Range(0, Hints.Instance.Elements.Count);
        HintText.text = Hints.Instance.Elements[rand].Hint;
        HintImage.sprite = Hints.Instance.Elements[rand].Icon;
    }

    public void OnRestartButton(Transform obj)
    {
        if (currentDescriptionAction == OnRestart)
        {
            OnRestart();
        }
        else
        {
            // When Equipment.LifeSlots exceeds UserData.TotalLives, the first hint warning is
            // shown; otherwise the lost-progress warning is shown. Apart from the message, both
            // branches open the bubble the same way.
            if (Equipment.LifeSlots > UserData.TotalLives)
            {
                var screenPos = obj.position;

                // Projects the button's world position through the canvas camera into viewport
                // coordinates, where the bubble opens.
                var c = gameObject.GetComponentInParent<Canvas>();

                var viewPos = c.worldCamera.WorldToViewportPoint(screenPos);

                currentDescriptionAction = OnRestart;
                DescriptionGUIBase<DescriptionGUI>.Open(viewPos, DescriptionGUIBase<DescriptionGUI>.DismissType.NextDown, Hints.Instance.Warnings[0], c, () => { currentDescriptionAction = null; }, currentDescriptionAction);

                AudioManager.Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav.Play();
            }
            else
            {
                var screenPos = obj.position;

                var c = gameObject.GetComponentInParent<Canvas>();

                var viewPos = c.worldCamera.WorldToViewportPoint(screenPos);

                currentDescriptionAction = OnRestart;
                DescriptionGUIBase<DescriptionGUI>.Open(viewPos, DescriptionGUIBase<DescriptionGUI>.DismissType.NextDown, LanguageManager.Get("warning_loosing_gameprogress"), c, () => { currentDescriptionAction = null; }, currentDescriptionAction);

                AudioManager.Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav.Play();
            }
        }
    }

    public void OnSettingsButton()
    {
        Hide(custom: () =>
        {
            // Settings is shown with a callback that shows this panel again.
            SettingsGUI.Show(false, custom: () => { Show(); });
        });
    }

    public void OnBackToLevelSelectorButton(Transform obj)
    {
        if (currentDescriptionAction == OnLevelMap)
        {
            OnLevelMap();
        }
        else
        {

            var screenPos = obj.position;

            var c = gameObject.GetComponentInParent<Canvas>();

            var viewPos = c.worldCamera.WorldToViewportPoint(screenPos);

            AudioManager.Assets_Sounds_SoundSFX_Enemies_Goblin_SFX_Goblin_Grunt_01_wav.Play();

            currentDescriptionAction = OnLevelMap;

            DescriptionGUIBase<DescriptionGUI>.Open(viewPos, DescriptionGUIBase<DescriptionGUI>.DismissType.NextDown, LanguageManager.Get("warning_loosing_gameprogress"), c, () => { currentDescriptionAction = null; }, currentDescriptionAction);

            AudioManager.Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav.Play();
        }
    }

    public void OnBackToShop(Transform obj)
    {
        if (currentDescriptionAction == OnShop)
        {
            OnShop();
        }
        else
        {

            var screenPos = obj.position;

            var c = gameObject.GetComponentInParent<Canvas>();

            var viewPos = c.worldCamera.WorldToViewportPoint(screenPos);

            AudioManager.Assets_Sounds_SoundSFX_Enemies_Goblin_SFX_Goblin_Grunt_01_wav.Play();

            currentDescriptionAction = OnShop;

            DescriptionGUIBase<DescriptionGUI>.Open(viewPos, DescriptionGUIBase<DescriptionGUI>.DismissType.NextDown, LanguageManager.Get("warning_loosing_gameprogress"), c, () => { currentDescriptionAction = null; }, currentDescriptionAction);

            AudioManager.Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav.Play();
        }
    }

    public void Update()
    {
        // The pause key acts like the exit button while this panel is active.
        if (Input.GetKeyDown(UserData.GetKey("pause")))
        {
            OnExitButton();
        }
    }
}
