// The scenes of the build as the host creates them: each builder makes the scene's root objects,
// only the game's own classes that the scene's code expects to find, wired as their code needs.
// Art is absent: materials, sprites and fonts are blank.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            PlayerLoop.RegisterScene("Startup", Startup);
            PlayerLoop.RegisterScene("Logo", Logo);
            PlayerLoop.RegisterScene("MainMenu", MainMenu);
            PlayerLoop.RegisterScene("PlayMenu", MapScenes.PlayMenu);
            PlayerLoop.RegisterScene("Loading", Loading);
            PlayerLoop.RegisterScene("MarketMenu", MapScenes.MarketMenu);
            PlayerLoop.RegisterScene("LevelSelector", MapScenes.LevelSelector);
            PlayerLoop.RegisterScene("DeveloperTools", DeveloperTools);
            PlayerLoop.RegisterScene("Level1", LevelScene.Build);
            PlayerLoop.RegisterScene("CutScene", CutScene);
        }

        /// <summary>Scene 0: the application state manager, which starts the services and loads the logo.</summary>
        static void Startup()
        {
            new GameObject("ApplicationStateManager", typeof(Managers.ApplicationStateManager));
        }

        /// <summary>The logos fade in and out, then the main menu (scene 2) that loads meanwhile opens.</summary>
        static void Logo()
        {
            Camera();
            var logo = new GameObject("Logo").AddComponent<global::Logo>();
            logo.cyriTiaLogoRenderer = new Material(Shader.Find("Sprites/Default"));
            logo.soulLogoRenderer = new Material(Shader.Find("Sprites/Default"));
            logo.obdaroRenderer = new Material(Shader.Find("Sprites/Default"));
        }

        static void MainMenu()
        {
            // The menu's camera sways with the pointer (or the device's tilt) about where it stands;
            // the menu's speech bubble (DescriptionGUI's Parallax) follows its moves.
            Camera().gameObject.AddComponent<ParallaxCamera>();
            var root = Ui<RectTransform>("MainMenu", null);
            Transform canvas = Canvas("Canvas", root.transform);
            var menu = root.gameObject.AddComponent<MainMenuGUI>();

            menu.MainMenuElements = Ui<RectTransform>("MainMenuElements", canvas);
            menu.MainMenuElements.gameObject.AddComponent<HerpElement>();
            Button("PlayButton", menu.MainMenuElements, menu.OnPlayButton);
            Button("ShopButton", menu.MainMenuElements, menu.OnShopButton);
            Button("SettingsButton", menu.MainMenuElements, menu.OnSettingsButton);
            Button("AchievementsButton", menu.MainMenuElements, menu.OnAchievementsButton);
            Button("CinematicButton", menu.MainMenuElements, menu.OnCinematicButton);

            menu.BrisaBexIcon = Ui<HerpElement>("BrisaBexIcon", canvas);
            menu.FacebookButton = Ui<HerpElement>("FacebookButton", canvas);
            Button facebook = menu.FacebookButton.gameObject.AddComponent<Button>();
            facebook.onClick.AddListener(menu.OnFacebookButton);
            menu.FacebookButtonTitle = Ui<Text>("Title", menu.FacebookButton.transform);
            menu.FacebookButtonAlt = Ui<Text>("Alt", menu.FacebookButton.transform);
            menu.LoginSpeechPosition = Ui<RectTransform>("LoginSpeechPosition", canvas);
            menu.LoggedInWelcomeTexts = new LanguageKey("welcome_logged_in");
            menu.NotLoggedInWelcomeTexts = new LanguageKey("welcome_not_logged_in");

            menu.Progress = Ui<SyncProgress>("Progress", canvas);
            menu.Progress.gameObject.AddComponent<HerpElement>();
            menu.Progress.UIProgressBarText = Ui<Text>("Label", menu.Progress.transform);
            menu.Progress.UICurrentProgress = Ui<Image>("Current", menu.Progress.transform);
            menu.Progress.UITotalProgress = Ui<ProgressBar>("Total", menu.Progress.transform);

            menu.Version = Ui<Text>("Version", canvas);
            menu.USERID = Ui<Text>("UserID", canvas);
        }

        /// <summary>The scene between two others: the loading screen (its own prefab) stays over it.</summary>
        static void Loading()
        {
            Camera();
        }

        /// <summary>The developer's overlay, which edits the coins and goes to the world map.</summary>
        static void DeveloperTools()
        {
            Camera();
            new GameObject("DeveloperTools").AddComponent<global::DeveloperTools>();
        }

        /// <summary>
        /// A cutscene's pages: the image (its material blends the pages), the text, the buttons
        /// that turn the pages or skip and the remember effect's images; beside them the credits
        /// (their text and the button that ends them), which the handler shows as it turns itself off.
        /// </summary>
        static void CutScene()
        {
            Camera();
            Transform canvas = Canvas("Canvas", null);
            Transform pages = Ui<RectTransform>("Pages", canvas);
            var handler = pages.gameObject.AddComponent<CutSceneHandler>();
            handler.Image = Ui<Image>("Image", pages);
            handler.ImageMaterial = new Material(Shader.Find("Sprites/Default"));
            handler.Label = Ui<Text>("Label", pages);
            handler.SkipButton = Button("SkipButton", pages, handler.OnSkipButton);
            handler.PrevButton = Button("PrevButton", pages, handler.OnPrevButton);
            handler.NextButton = Button("NextButton", pages, handler.OnNextButton);
            handler.Credits = Ui<RectTransform>("Credits", canvas).gameObject;
            Ui<Text>("CreditsText", handler.Credits.transform).text = LanguageManager.Get("credits_text");
            Button("BackButton", handler.Credits.transform, handler.Finish);
            handler.Credits.SetActive(false);
            handler.rememberSprites = new[] { Ui<RawImage>("Remember", pages) };
            handler.RememberMaterial = new Material(Shader.Find("Sprites/Default"));
        }

        internal static Camera Camera()
        {
            var go = new GameObject("Main Camera", typeof(Camera));
            go.tag = "MainCamera";
            var camera = go.GetComponent<Camera>();
            camera.orthographic = true;
            return camera;
        }

        internal static Transform Canvas(string name, Transform parent)
        {
            var canvas = Ui<Canvas>(name, parent);
            canvas.gameObject.AddComponent<CanvasScaler>();
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            return canvas.transform;
        }

        internal static T Ui<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.layer = 5;
            if (parent != null) go.transform.SetParent(parent, false);
            return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
        }

        internal static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            var button = Ui<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
