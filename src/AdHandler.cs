/*
 * Persistent singleton front end for banner ads that delegates to the Android client. On awake it
 * hands its GameObject to the client, and Init creates the banner once. Show and Hide forward to
 * the client, or log an error if Init hasn't run. IsAdFree is always false, so Show always reaches
 * the client's Show.
 */
using System;
using RalroRo.Attributes;
using UnityEngine;

[RalroRoSingleton(DontDestroyOnLoad = true)]
public class AdHandler : RalroRoSingleton<AdHandler>
{
    /// <summary>
    /// Top and Bottom alias TopLeft (0) and BottomLeft (1); the Android client passes the int value
    /// to Amazon and treats only the three Top* entries as top placement for AdMob.
    /// </summary>
    public enum LayoutEnum
    {
        Manual = -1,
        Top = TopLeft,
        TopLeft = 0,
        Bottom = BottomLeft,
        BottomLeft = 1,
        CenterLeft = 2,
        TopRight = 4,
        BottomRight = 5,
        CenterRight = 6,
        TopCenter = 8,
        BottomCenter = 9,
        Center = 10,
    }

    public static bool IsAdFree
    {
        get { return false; }
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();

        // The client sets its active-network flags here, and its Init reads them, so this has to
        // run first.
        factory.OnAwake(cachedGameObject);
    }

    private static bool isInitialized;

    private static Action OnVideoSucceed;
    private static Action OnVideoFailed;

    private static readonly IAdHandlerFactory factory = new AdHandlerAndroidClient();

    public void Init(LayoutEnum layout = LayoutEnum.BottomCenter)
    {
        if (isInitialized || IsAdFree)
            return;
        factory.Init(layout);
        isInitialized = true;
    }

    public static void Show()
    {
        if (!isInitialized)
        {
            Debug.LogError("You must initialize AdHandler before calling Show(). Use Init(Layout) first.");
            return;
        }
        if (IsAdFree)
        {
            factory.Hide();
        }
        else
        {
            factory.Show();
        }
    }

    public static void Hide()
    {
        if (!isInitialized)
        {
            Debug.LogError("You must initialize AdHandler before calling Hide(). Use Init(Layout) first.");
            return;
        }
        factory.Hide();
    }

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers doesn't throw.
    /// </summary>
    public static event Action OnCloseButtonHit = () => { };

    public void OnCloseButton(string empty)
    {
        OnCloseButtonHit();
    }
}
