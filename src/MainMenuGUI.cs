/*
 * Runs the main menu scene. Start parks the menu and the progress bar out of view, labels the
 * login button, and then either runs StartSync or goes straight to OnInitEnded, depending on the
 * static NeedSync flag. StartSync clears cached bundles when the build version changed, runs
 * CloudSyncCoroutine to log in and restore cloud data, downloads the needed bundles while
 * reporting into Progress, and then calls OnInitEnded. OnInitEnded either reloads the scene for a
 * pending cutscene or runs the unlock and damage popups before revealing the menu. Menu buttons
 * hide the elements, and the panels they open call Show when they close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MainMenuGUI : RalroRoSingleton<MainMenuGUI>
{
    public RectTransform MainMenuElements;
    public HerpElement BrisaBexIcon;
    public HerpElement FacebookButton;
    private RectTransform ProgressBarGUI;

    public bool WaitForSync;
    /// <summary>
    /// True while StartSync runs. ShowBubble checks it, so during a sync it shows a random tip and
    /// never the welcome greeting.
    /// </summary>
    bool Syncing = false;

    public RectTransform LoginSpeechPosition;

    public Text FacebookButtonTitle;
    public Text FacebookButtonAlt;
    public LanguageKey LoggedInWelcomeTexts;
    public LanguageKey NotLoggedInWelcomeTexts;

    public SyncProgress Progress;
    public Text Version;
    public Text USERID;
    /// <summary>
    /// Static, so it outlives scene reloads. StartSync clears it when it finishes, and
    /// OnFacebookButton sets it again on logout so the reloaded menu syncs once more.
    /// </summary>
    public static bool NeedSync = true;

    public override void Start()
    {
        base.Start();

        // For example, a build version number of 42 displays as "1.0.42".
        Version.text = "1.0." + RalroRo.Settings.Platform.PlatformSettings.Instance.BuildVersionNumber;
        FacebookManager.Init();
        ProgressBarGUI = Progress.GetComponent<RectTransform>();
        // Anchors at y -0.5 put the bar half a parent height below the bottom edge, out of view.
        // The menu elements below start the same way.
        ProgressBarGUI.anchorMax = new Vector2(0.5f, -0.5f);
        ProgressBarGUI.anchorMin= new Vector2(0.5f, -0.5f);

        MainMenuElements.anchorMax = new Vector2(0.5f, -0.5f);
        MainMenuElements.anchorMin = new Vector2(0.5f, -0.5f);

        SetUpFacebook();
        // Removing before adding keeps this instance subscribed only once to the static event.
        // OnDestroy removes the handler again, so a destroyed menu is not called.
        FacebookManager.OnFacebookNameReceived -= this.ShowBubble;
        FacebookManager.OnFacebookNameReceived += this.ShowBubble;

        if (MainMenuGUI.NeedSync)
        {
            StartCoroutine( StartSync());
        }
        else
        {
            OnInitEnded();
        }

        // Runs after a sync has started, because StartSync sets Syncing before its first yield, so
        // this call shows a tip.
        ShowBubble();
        Analytics.LogScreen(typeof(MainMenuGUI).ToString());
    }

    private void SetUpFacebook()
    {
        // The checks run in order: with no connection, even a logged-in player sees the error
        // text.
        if (!NetworkController.IsInternetAvailable())
        {
            FacebookButtonTitle.text = "Error";
            FacebookButtonAlt.text = "Internet not available.";
        }
        else if (FacebookManager.IsLoggedIn)
        {
            FacebookButtonTitle.text = "Logout";
            FacebookButtonAlt.text = "Not you?";
        }
        else
        {
            FacebookButtonTitle.text = "Connect";
            FacebookButtonAlt.text = "Eligible to cloud save.";
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        FacebookManager.OnFacebookNameReceived -= this.ShowBubble;
    }

    public void ShowBubble()
    {
        // A random "tip_" text is shown during a sync, when not logged in, or on roughly half of
        // the other calls because of the coin flip.
        if (Syncing || !LoginManager.IsLoggedIn || Random.value < 0.5f)
        {
            var position = Camera.main.WorldToViewportPoint(LoginSpeechPosition.position).SetZ(0);
            DescriptionGUI.Open(position, DescriptionGUI.DismissType.For5Sec,
                LanguageManager.GetPattern("tip_").Random(), GetComponentInChildren<Canvas>(), null);
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.enabled = true;
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.distanceX = 1;
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.distanceY = 1;
        }
        else if (!string.IsNullOrEmpty(LoginManager.UserName))
        {
            var position = Camera.main.WorldToViewportPoint(LoginSpeechPosition.position);
            DescriptionGUI.Open(position, DescriptionGUI.DismissType.For5Sec, string.Format(LoggedInWelcomeTexts.Value, LoginManager.UserName), GetComponentInChildren<Canvas>(), null);
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.enabled = true;
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.distanceX = 1;
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.distanceY = 1;
        }

        // Cancelling first means repeated calls restart the seven-second wait instead of queuing
        // several SetFacebookName calls.
        CancelInvoke("SetFacebookName");
        Invoke("SetFacebookName", 7);
    }

    /// <summary>
    /// Once the bubble has gone, the Facebook button asks the signed-in player by name whether
    /// the account is theirs.
    /// </summary>
    void SetFacebookName()
    {
        if (FacebookManager.IsLoggedIn && !string.IsNullOrEmpty(FacebookManager.CurrentName))
        {
            FacebookButtonAlt.text = "Not " + FacebookManager.CurrentName + "?";
        }
    }

    public void Update()
    {
        var providers = "Providers: ";
        var ids = "Provider IDS: ";

        foreach (var login in LoginManager.LocalLoginIDsURL)
        {
            providers += " " + login.Name + ", ";
            ids += " " + login.ID + ", ";
        }
        if (LoginManager.IsLoggedIn)
        {
            USERID.text = "ID: " + LoginManager.UserId;
        }
        else
        {
            USERID.text = "Not logged in.";
        }
    }

    /// <summary>
    /// Screen sleep is disabled for the length of the sync and set back to the system setting at
    /// the end. The from argument is passed on to CloudSyncCoroutine.
    /// </summary>
    IEnumerator StartSync(string from = "")
    {
        Debug.Log("StartSync");
        HideElements();
        Syncing = true;
        ProgressBarGUI.GetComponent<HerpElement>().show();
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        Debug.Log("BrisabexData.Instance.CurrentGameVersion: " + RalroRoBundleData.Instance.CurrentGameVersion);
        Debug.Log("RalroRo.Settings.Platform.PlatformSettings.Instance.BuildVersionNumber: " + RalroRo.Settings.Platform.PlatformSettings.Instance.BuildVersionNumber);
        foreach (var key in RalroRoBundleData.Instance.OfflineBundleVersion.Keys)
        {
            Debug.Log("RalroRoBundleData.Instance.OfflineBundleVersion: " + key + " Value: " + RalroRoBundleData.Instance.OfflineBundleVersion[key]);
        }

        // When the stored game version differs from this build's, the per-bundle version record
        // and Unity's asset bundle cache are emptied, so bundles are fetched again for the new
        // build.
        if (RalroRoBundleData.Instance.CurrentGameVersion != RalroRo.Settings.Platform.PlatformSettings.Instance.BuildVersionNumber)
        {
            Debug.Log("Deleting old bundles");
            RalroRoBundleData.Instance.OfflineBundleVersion = new Dictionary<int, int>();
            Caching.CleanCache();
            RalroRoBundleData.Save();
            RalroRoBundleData.Instance.CurrentGameVersion = RalroRo.Settings.Platform.PlatformSettings.Instance.BuildVersionNumber;
        }

        Progress.Label = "Checking for updates.";

        // Takes label and progress reports from DownloadNeededBundles and writes them into
        // SyncProgress. Its CurrentProgress setter also advances the total bar.
        Action<string, float> progressDelegate = ((label, progress) =>
        {
            Progress.Label = label;
            Progress.CurrentProgress = progress;
        });

        Progress.Label = "Internal Bundles";
        yield return StartCoroutine(CloudSyncCoroutine(from));
        yield return AssetBundles.DownloadNeededBundles(progressDelegate);

        Progress.Label = "Done";
        Progress.CurrentProgress = 1;
        Progress.TotalProgress = 1;

        SpecialOfferManager.Init();

        OnInitEnded();
        Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
        // Clearing this makes later loads of this scene skip the sync and call OnInitEnded
        // directly from Start.
        NeedSync = false;
        Syncing = false;
    }

    /// <summary>
    /// Waits each frame until the login system is initialized and no login is in progress. An
    /// eligible player gets the user name sent, cloud data restored with its messages shown on the
    /// progress label, an optional role check and a two-second pause. Any other player is asked to
    /// sign in, and this coroutine then waits until a Cancel button sets clicked.
    /// </summary>
    private IEnumerator CloudSyncCoroutine(string from = "")
    {
        // block until we finished logging in to facebook
        while(!FacebookManager.IsInitialized || (FacebookManager.IsInitialized && FacebookManager.IsLoggingIn))
        {
            Progress.Label = "Connecting to Cloud SirVice";
            yield return null;
        }

        if (LoginManager.EligibleToLogIn)
        {
            Progress.Label = "Logging in...";

           

            if (!string.IsNullOrEmpty(LoginManager.UserName))
            {
                WebSocketController.SendUserName(null, LoginManager.UserName);
            }

            yield return StartCoroutine(StorageManager.RestoreFromCloud(message => { Progress.Label = message; }));
            // The restore has logged in to the cloud: the user is known, and so is its role.
            if (RalroRo.Settings.Component.ComponentSettings.Instance.Roles && LoginManager.IsLoggedIn)
            {
                RoleManager.CheckRole();
            }
            yield return new WaitForSeconds(2);
        }
        else
        {
            Progress.Label = "Logging in.";
            // Only the two Cancel handlers set this. The GameCenter and Facebook choices start a
            // new StartSync instead of ending this wait.
            bool clicked = false;

            var warning = new Warning(@"In order to use Cloud SirVice, you must sign in with a GameCenter account or with a Facebook accout.");
            warning.AddButton("Login", () =>
            {
                var w2 = new Warning(@"Please select account.");

                w2.AddButton("GameCenter", () =>
                {
                    // The callback only logs the outcome. StartSync below starts right away
                    // without waiting for it.
                    Social.localUser.Authenticate(success =>
                    {
                        if (success)
                        {
                            Debug.Log("Authentication successful");
                            string userInfo = "Username: " + Social.localUser.userName +
                                              "\nUser ID: " + Social.localUser.id +
                                              "\nIsUnderage: " + Social.localUser.underage;
                            Debug.Log(userInfo);
                        }
                        else
                        {
                            Debug.Log("Authentication failed");
                        }
                    });
                    StartCoroutine(StartSync());
                });

                w2.AddButton("Facebook", () =>
                {
                    FacebookManager.Login();
                    StartCoroutine(StartSync());
                });

                w2.AddButton("Cancel", () =>
                {
                    Progress.Label = "You are not logged in.";
                    clicked = true;
                });

                WarningGUI.Show(w2);
            });

            warning.AddButton("Cancel", () =>
            {
                Progress.Label = "You are not logged in.";
                clicked = true;
            });
            WarningGUI.Show(warning);

            while (!clicked)
            {
                yield return null;
            }

            yield return new WaitForSeconds(3);
        }

        // Updates the button text to match the login state this attempt left behind.
        SetUpFacebook();
    }

    /// <summary>
    /// If GetNeedToShowCutScene returns more than -1, the MainMenu scene is reloaded with cutscene
    /// eligibility. Otherwise the unlock popup and then the damaged-item popup run before the menu
    /// appears and the progress bar hides. Either way, the menu music starts unless it is already
    /// playing.
    /// </summary>
    public void OnInitEnded()
    {
        if (Cutscenes.GetNeedToShowCutScene("MainMenu") > -1)
        {
            SceneManager.LoadLevel("MainMenu", isEligibleForCutscene: true);
        }
        else
        {
            UnlockItemGUI.Show(() =>
            {
                ItemDamagedGUI.Show(() =>
                {
                    ShowElements();
                    ProgressBarGUI.GetComponent<HerpElement>().hide();
                });
            });
        }

        if (!AudioManager.Assets_Sounds_Music_Menu_BrisaBex_MenuMusic_wav.IsPlaying())
        {
            AudioManager.Assets_Sounds_Music_Menu_BrisaBex_MenuMusic_wav.Play();
        }
    }

    public void OnPlayButton()
    {
		SceneManager.LoadLevel("PlayMenu", isEligibleForCutscene: true);
        HideElements();
    }

    public void OnShopButton()
    {
        if (Shop.Store.Unlocked)
        {
            SceneManager.LoadLevel("MarketMenu", isEligibleForCutscene: true);
            HideElements();
            AudioManager.Assets_Sounds_SoundSFX_Enemies_Goblin_SFX_Goblin_Grunt_01_wav.Play();
        }
        else
        {
            // A locked shop shows a note at the mouse position with the NextDown dismiss type and
            // parallax turned off, unlike the tip bubbles.
            DescriptionGUI.Open(Camera.main.ScreenToViewportPoint(Input.mousePosition), DescriptionGUI.DismissType.NextDown, LanguageManager.Get("warning_shop_closed"));
            RalroRoSingleton<DescriptionGUI>.Instance.parallax.enabled = false;
        }
    }

    public void OnCinematicButton()
    {
        CinematicGUI.Show();
        HideElements();
    }

    /// <summary>
    /// Show is passed as the hide action, so the menu elements return once the panel has closed.
    /// </summary>
    public void OnAchievementsButton()
    {
        //Show panel
        AchievementsPanelGUI.Show(useFade: true, useIntro: true, hideAction: Show);
        //Hide elements
        HideElements();
    }

    public void OnSettingsButton()
    {
        BasePergamenGUI<SettingsGUI>.Show(useFade: true, useIntro: true, hideAction: Show);

        HideElements();
    }

    /// <summary>
    /// Static entry point for the panels' hide callbacks. It reveals the menu elements on the
    /// singleton instance.
    /// </summary>
    public static void Show()
    {
        Instance.ShowElements();
    }

    /// <summary>
    /// Does nothing when offline or while a login is in progress. A logged-in player is logged out
    /// and the menu scene reloads with NeedSync set, so it syncs again. Otherwise a login starts
    /// together with a sync tagged "FacebookId".
    /// </summary>
    public void OnFacebookButton()
    {
        if (!NetworkController.IsInternetAvailable())
        {
            return;
        }

        if (FacebookManager.IsLoggingIn)
        {
            return;
        }

        if (FacebookManager.IsLoggedIn)
        {
            FacebookManager.Logout();
            NeedSync = true;
            SceneManager.LoadLevel("MainMenu", isEligibleForCutscene: true);
        }
        else
        {
            FacebookManager.Login();
            StartCoroutine(StartSync("FacebookId"));
        }
    }

    private void ShowElements()
    {
        MainMenuElements.GetComponent<HerpElement>().show();
        BrisaBexIcon.show();
        FacebookButton.show();
    }

    private void HideElements()
    {
        MainMenuElements.GetComponent<HerpElement>().hide();
        BrisaBexIcon.hide();
        FacebookButton.hide();
    }
}
