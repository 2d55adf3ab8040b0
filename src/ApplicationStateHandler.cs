/*
 * Runs the app's start-up sequence and forwards quit and pause events. OnStart logs device and
 * texture-format info, then sets up each optional service only when its flag in ComponentSettings
 * or PlatformSettings is on. Facebook, leaderboard and session handlers are attached to
 * FacebookManager and UserManager events before UserManager.Login is called. After login it
 * activates the social platform and ad services, and OnStartInternal runs last.
 */
using UnityEngine;

using GooglePlayGames;

using ChartboostSDK;
using UnityEngine.SocialPlatforms;

using RalroRo.Settings.Component;
using RalroRo.Settings.Platform;
using RalroRo.Advertise;
using System.Text;

public class ApplicationStateHandler
{
    #region FacebookLoggedInCallbacks
    /// <summary>
    /// Runs on every Facebook login when FacebookGetFriendsAfterLogin is on; with that flag off,
    /// nothing in this class asks for the user's name at login.
    /// </summary>
    static System.Action<FBResult> GetFriends = result =>
    {
        if (FacebookManager.IsLoggedIn)
        {
            FacebookManager.GetFriends();
            FacebookManager.GetCurrentUserName();
        }
    };

    /// <summary>
    /// Only the exact lowercase strings "male" and "female" are recognised; anything else,
    /// including null or "Male", is reported as Unknown.
    /// </summary>
    static System.Action<string> SetGender = gen =>
    {
        UnityEngine.Analytics.Gender g;
        if (gen == "male")
        {
            g = UnityEngine.Analytics.Gender.Male;
        }
        else if (gen == "female")
        {
            g = UnityEngine.Analytics.Gender.Female;
        }else
        {
            g = UnityEngine.Analytics.Gender.Unknown;
        }
        UnityEngine.Analytics.Analytics.SetUserGender(g);
    };

    /// <summary>
    /// The gender request needs a live login, but the dispatch and the Session Start event are sent
    /// on every login callback either way.
    /// </summary>
    static System.Action<FBResult> TrackGender = result =>
     {
         if (FacebookManager.IsLoggedIn)
         {
             FacebookManager.GetCurrentUserGender(SetGender);
         }

         GoogleAnalytics.Dispatch();
         GoogleAnalytics.LogEvent("Session", "Start");
     };

    /// <summary>
    /// Binds the Facebook account to the stored user on the server; the answer comes through
    /// UserManager.OnUpdateFacebook. It runs once the player's name has come: the graph answers
    /// after the login's handlers have run.
    /// </summary>
    static System.Action<FBResult> UpdateFacebookInfo = result =>
    {
        if (FacebookManager.IsLoggedIn)
        {
            User user = StorageManager.Data<User>();
            user.FBID = FB.UserId;
            user.FBName = FacebookManager.CurrentName;
            UserManager.UpdateFacebookInfo(user);
        }
    };
    #endregion

    public static void OnStart()
    {
        PreOnStartInternal();

        AndroidFeatures();

        // Log capture starts early, so the later start-up steps are captured.
        if (ComponentSettings.Instance.LogManager)
        {
            LogManager.LogPanelEnabled = true;
            LogManager.StartCapturing();
        }

        // The socket connects only when both the IP and the port are non-empty.
        if (!string.IsNullOrEmpty(URLHelper.SocketIP) && !string.IsNullOrEmpty(URLHelper.SocketPort))
        {
            WebSocketController.Connect(null);
        }

        if (ComponentSettings.Instance.Billing)
        {
            RalroRoSingleton<IAPHelper>.Init();
        }

        Analytics.Init();

        if (ComponentSettings.Instance.Facebook)
        {
            if (ComponentSettings.Instance.FacebookGetFriendsAfterLogin)
            {
                FacebookManager.OnFacebookLogin += GetFriends;
            }

            // The lambda drops the event's arguments and passes null, which UpdateFacebookInfo
            // never reads.
            FacebookManager.OnFacebookNameReceived += () => UpdateFacebookInfo(null);
            FacebookManager.Init();

            if (ComponentSettings.Instance.Analytics_Google)
            {
                FacebookManager.OnFacebookLogin += TrackGender;
            }
        }

        if (ComponentSettings.Instance.GameSettingsManager)
        {
            GameSettingsManager.Initialize();
        }

        if (ComponentSettings.Instance.LeaderBoard)
        {
            UserManager.OnUpdateFacebook += LeaderBoardManager.HandleFacebookUpdate;
            // A best score is requested only for a stored user whose ID is above zero; a user with
            // ID 0 gets no request here.
            if (StorageManager.Data<User>().ID > 0)
            {
                LeaderBoardManager.GetBestScore(StorageManager.Data<User>());
            }
        }

        if (ComponentSettings.Instance.Session)
        {
            // The session starts before login, and the two handlers then report authentication and
            // Facebook binding to it.
            SessionManager.StartSession();

            UserManager.OnAuthenticateComplete += SessionManager.HandleAuthenticateComplete;
            UserManager.OnUpdateFacebook += SessionManager.HandleFacebookUpdate;
        }

        // Login runs whatever the flags are, after every handler above has been attached.
        UserManager.Login();

        if (PlatformSettings.Instance.GameCenter)
        {
            // The Amazon provider routes Social through GameCircleSocial; any other provider makes
            // Google Play Games the active Social platform.
            if (PlatformSettings.Instance.GameCenterProvider == PlatformSettings.Provider.Amazon)
            {
                bool gameCircleExists = RalroRoSingleton<GameCircleManager>.Instance != null;
                Social.Active = GameCircleSocial.Instance;
            }else
            {
                PlayGamesPlatform.Activate();
            }


            // The result is only logged; nothing else here depends on it.
            Social.localUser.Authenticate((bool success) =>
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
                    Debug.Log("Authentication failed");
            });
        }

        if (PlatformSettings.Instance.Chartboost)
        {
            // The object is created with the Chartboost component already attached, and no
            // reference to it is kept.
            GameObject cb = new GameObject("ChartBoost", new System.Type[] { typeof(Chartboost) });
        }

        if (PlatformSettings.Instance.AdColony)
        {
            // The AdColony singleton is created only when ReceivesCallback returns true.
            if (RalroRo.Advertise.AdColony.ReceivesCallback())
            {
                RalroRoSingleton<RalroRo.Advertise.AdColony>.Init();
            }
        }

        // The banner at the bottom, asked to show from the start: a banner that arrives later
        // follows that request.
        if (PlatformSettings.Instance.AdMob || PlatformSettings.Instance.AmazonAd)
        {
            RalroRoSingleton<AdHandler>.Instance.Init();
            AdHandler.Show();
        }

        // This runs after every service above, so it hides the cursor and logs the version last.
        OnStartInternal();
    }
 
    public static void OnApplicationQuit()
    {
        if (ComponentSettings.Instance.Session)
        {
            SessionManager.EndSession();
        }

        Analytics.OnQuit();
    }

    /// <summary>
    /// Only the move into pause reaches Analytics; resuming (paused false) does nothing here.
    /// </summary>
    public static void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Analytics.OnPause();
        }
    }

    #region hardware feature info

    /// <summary>
    /// Writes three Debug.Log messages: device info, supported formats and unsupported formats. It
    /// reuses one StringBuilder, emptied between messages by setting Length to 0.
    /// </summary>
    static void AndroidFeatures()
    {
        TextureFormat[] formats = (TextureFormat[])System.Enum.GetValues(typeof(TextureFormat));

        StringBuilder sb = new StringBuilder();

        AndroidLog(sb, "deviceModel", SystemInfo.deviceModel);
        AndroidLog(sb, "deviceName", SystemInfo.deviceName);
        AndroidLog(sb, "graphicsDeviceName", SystemInfo.graphicsDeviceName);
        AndroidLog(sb, "graphicsDeviceType", SystemInfo.graphicsDeviceType.ToString());
        AndroidLog(sb, "graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
        AndroidLog(sb, "graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString());
        AndroidLog(sb, "graphicsMultiThreaded", SystemInfo.graphicsMultiThreaded.ToString());
        AndroidLog(sb, "graphicsShaderLevel", SystemInfo.graphicsShaderLevel.ToString());
        AndroidLog(sb, "processorType", SystemInfo.processorType);
        AndroidLog(sb, "processorCount", SystemInfo.processorCount.ToString());
        AndroidLog(sb, "operatingSystem", SystemInfo.operatingSystem);

        Debug.Log(sb.ToString());

        sb.Length = 0;
        sb.AppendLine("SUPPORTED TEXTURE FORMATS");
        sb.AppendLine("-------------------------");
        sb.AppendLine();


        for (int i = 0; i < formats.Length; i++)
        {
            try
            {
                // Negative enum values are skipped. Because the support test is in the condition,
                // every line in this pass ends in "True".
                if ((int)formats[i] > -1 && SystemInfo.SupportsTextureFormat(formats[i]))
                {
                    sb.Append((object)formats[i]).Append(": ").AppendLine(SystemInfo.SupportsTextureFormat(formats[i]).ToString());
                }
            }catch
            {
                // In the error line, i is the array index, not the enum value: if the format at
                // index 3 throws, the line reads "3: ERROR…".
                sb.Append(i).Append(": ").AppendLine("ERROR!!!!!!!!!!!!!!!!!!!");
            }
        }

        Debug.Log(sb.ToString());
        sb.Length = 0;

        sb.AppendLine("NOT SUPPORTED TEXTURE FORMATS");
        sb.AppendLine("-------------------------");
        sb.AppendLine();
        for (int i = 0; i < formats.Length; i++)
        {
            try
            {
                // This pass lists the formats reporting false, so each line ends in "False", and
                // every format is tested twice across the two passes.
                if ((int)formats[i] > -1 && !SystemInfo.SupportsTextureFormat(formats[i]))
                {
                    sb.Append((object)formats[i]).Append(": ").AppendLine(SystemInfo.SupportsTextureFormat(formats[i]).ToString());
                }
            }
            catch
            {
                sb.Append(i).Append(": ").AppendLine("ERROR!!!!!!!!!!!!!!!!!!!");
            }
        }
        sb.AppendLine();

        Debug.Log(sb.ToString());
    }

    public static void AndroidLog(StringBuilder sb, string parameter, string value)
    {
        // Each call adds one line, for example "processorCount: 8".
        sb.Append(parameter).Append(": ").AppendLine(value);   
    }
    #endregion

    static void PreOnStartInternal()
    {

    }

    static void OnStartInternal()
    {
        if (RoleManager.Instance.IsAdmin)
        {
            // Extra log capture is started only for admin roles, independent of the
            // ComponentSettings.LogManager flag.
            LogManagerGUI.StartCapturing();
        }

        // The cursor stays hidden for the whole app unless something else makes it visible again.
        Cursor.visible = false;

        Debug.Log("VN: " + PlatformSettings.Instance.TestVersionNumber);
    }
}
