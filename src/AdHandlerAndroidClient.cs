/*
 * Coordinates AdMob and Amazon banners on Android. OnAwake enables each network that both the
 * platform settings and the plugin report as active, and hooks its events. Init creates the
 * banners and turns on coordination only when both networks are active. Show and Hide store the
 * wanted visibility in canShow, which later network callbacks check. With coordination on, Amazon
 * wins over AdMob, and an Amazon failure drops back to AdMob alone.
 */
using RalroRo.Advertise;
using RalroRo.Attributes;
using RalroRo.Helpers;
using RalroRo.Settings.Platform;
using UnityEngine;

public class AdHandlerAndroidClient : IAdHandlerFactory
{
    public static bool EnableLogging = true;

    public bool NeedAdCoordinator;

    /// <summary>
    /// Last visibility asked for by Show or Hide; callbacks arriving afterwards show or hide their
    /// banner to match it.
    /// </summary>
    bool canShow;
    private GameObject go;
    /// <summary>
    /// Must run before Init, which reads the active flags set here.
    /// </summary>
    public void OnAwake(GameObject gameObject)
    {
        go = gameObject;
        if (PlatformSettings.Instance.AdMob && AdMobAndroidClient.GetAdMobActive())
        {
            AdMob.ReceivedAd += AdmobReceivedAd;
            AdMob.FailedToReceiveAd += AdmobFailedToReceiveAd;
            gameObject.AddComponent<AdMob>();
            AdmobActive = true;
        }
        if (PlatformSettings.Instance.AmazonAd && AmazonAd.GetAmazonAdActive())
        {
            AmazonAd.ReceivedAd += AmazonAdOnReceivedAd;
            AmazonAd.FailedToReceiveAd += AmazonAdOnFailedToReceiveAd;
            gameObject.AddComponent<AmazonAd>();
            AmazonActive = true;
        }
        if (EnableLogging)
        {
            Debug.Log(string.Format("OnAwake: Admob active {0}, Amazon active {1}", AdmobActive, AmazonActive));
        }
    }

    private string admobId;

    public string AdmobId
    {
        get
        {
            // Fetched once and cached; only a null result is retried on the next read.
            if (admobId == null)
            {
                admobId = AdMobAndroidClient.GetAdMobId();
            }
            return admobId;
        }
    }

    public bool AdmobActive;

    public bool AdMobReadyToShow;

    public bool AmazonActive;
    public bool AmazonReadyToShow;

    public void Init(AdHandler.LayoutEnum layout)
    {
        // Top placement is true for TopLeft, TopCenter and TopRight, and for Top since it equals
        // TopLeft; BottomCenter, Center or Manual give bottom.
        if (AdmobActive)
            AdMob.CreateBannerView(AdmobId, "SMART_BANNER", layout == AdHandler.LayoutEnum.TopLeft || layout == AdHandler.LayoutEnum.TopCenter || layout == AdHandler.LayoutEnum.TopRight);
        if (AmazonActive)
            AmazonAd.CreateBannerView((int)layout);
        if (EnableLogging)
        {
            Debug.Log(string.Format("Init: Admob active {0}, Amazon active {1}", AdmobActive, AmazonActive));
        }
        NeedAdCoordinator = AdmobActive && AmazonActive;
    }

    public void Show()
    {
        if (EnableLogging)
        {
            Debug.Log(string.Format("Show: Admob active {0}, Amazon active {1}", AdmobActive, AmazonActive));
        }
        canShow = true;
        // Without coordination each active network shows directly. With it, only one banner shows:
        // Amazon if ready, otherwise AdMob. If neither is ready yet, nothing appears until a
        // receive callback arrives.
        if (!NeedAdCoordinator)
        {
            if (AdmobActive && canShow)
            {
                if (EnableLogging)
                {
                    Debug.Log("Showing Admob coordinator off");
                }
                AdMob.ShowBannerView();
            }
            if (AmazonActive && canShow)
            {
                if (EnableLogging)
                {
                    Debug.Log("Showing Amazon coordinator off");
                }
                AmazonAd.ShowBannerView();
            }
        }
        else if (AmazonReadyToShow && canShow)
        {
            if (EnableLogging)
            {
                Debug.Log("Showing Amazon coordinator on");
            }
            AmazonAd.ShowBannerView();
        }
        else if (AdMobReadyToShow && canShow)
        {
            if (EnableLogging)
            {
                Debug.Log("Showing Admob coordinator on");
            }
            AdMob.ShowBannerView();
        }

    }

    public void Hide()
    {
        if (EnableLogging)
        {
            Debug.Log(string.Format("Hide: Admob active {0}, Amazon active {1}", AdmobActive, AmazonActive));
        }
        canShow = false;
        if (!NeedAdCoordinator)
        {
            if (AdmobActive)
                AdMob.HideBannerView();
            if (AmazonActive)
                AmazonAd.HideBannerView();
        }
        else
        {
            // Coordinated hide covers both banners without checking the active flags.
            AdMob.HideBannerView();
            AmazonAd.HideBannerView();
        }


    }

    public void AdmobReceivedAd()
    {
        if (!AdmobActive)
            return;
        AdMobReadyToShow = true;
        // In coordination mode a fresh AdMob banner stays hidden, so it only appears through a
        // later Show when Amazon isn't ready.
        if (!NeedAdCoordinator)
        {
            if (canShow)
            {
                AdMob.ShowBannerView();
            }
            else
            {
                AdMob.HideBannerView();
            }
        }

        else
        {
            AdMob.HideBannerView();
        }
    }

    public void AdmobFetch()
    {
        if (!AdmobActive)
            return;

        AdMob.RequestBannerAd();
    }

    private void AdmobFailedToReceiveAd(string str)
    {
        if (!AdmobActive)
            return;
        if (!NeedAdCoordinator)
        {
            // Cancelling then rescheduling keeps at most one pending AdmobFetch retry, run after a
            // delay of 10; with coordination on, no retry is scheduled here.
            CoroutineHandler.CancelMethodInvoke("AdmobFetch");
            CoroutineHandler.Invoke(AdmobFetch, 10, "AdmobFetch", false);
        }

        AdMobReadyToShow = false;
    }

    void AmazonAdOnReceivedAd()
    {
        if (!AmazonActive)
            return;
        AmazonReadyToShow = true;
        if (!NeedAdCoordinator)
        {
            if (canShow)
            {
                AmazonAd.ShowBannerView();
            }
            else
            {
                AmazonAd.HideBannerView();
            }
        }
        else if (canShow)
        {
            // Amazon takes over: the AdMob banner is hidden before the Amazon banner is shown.
            AdMob.HideBannerView();
            AmazonAd.ShowBannerView();
        }
        else
        {
            AmazonAd.HideBannerView();
        }
    }

    void AmazonAdOnFailedToReceiveAd(string s)
    {
        if (!AmazonActive)
            return;
        if (!NeedAdCoordinator)
        {
            CoroutineHandler.CancelMethodInvoke("AdmobFetch");
            CoroutineHandler.Invoke(AmazonFetch, 5, "AmazonFetch", false);
        }
        else
        {
            // With both networks active, one Amazon failure disables Amazon for this client and
            // ends coordination, so later Show, Hide and fetch calls treat AdMob alone.
            AmazonActive = false;
            NeedAdCoordinator = false;
            // AdMob is refetched only when it has no banner ready.
            if (!AdMobReadyToShow)
            {
                CoroutineHandler.CancelMethodInvoke("AdmobFetch");
                CoroutineHandler.Invoke(AdmobFetch, 10f, "AdmobFetch", false);
            }
        }
        AmazonReadyToShow = false;
    }


    public void AmazonFetch()
    {
        if (!AmazonActive)
            return;
        AmazonAd.RequestBannerAd();
    }
}
