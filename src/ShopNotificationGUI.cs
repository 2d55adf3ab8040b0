/*
 * Shows one short shop message at a time and hides it after 5 seconds. Messages that arrive while
 * one is showing are pushed on a stack and shown in turn after each hide finishes. A second
 * shortfall in a row for the same currency also opens the in-app purchase panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RalroRo.Attributes.RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Notification")]
public class ShopNotificationGUI : ShopGUI<ShopNotificationGUI>
{
    public RalroRoText Text;

    /// <summary>
    /// A Stack, so when several messages are waiting, the most recently pushed one is shown first.
    /// </summary>
    public Stack<string> Queue = new Stack<string>();

    protected override Canvas MainCanvas
    {
        get
        {
            if (mainCanvas == null)
            {
                mainCanvas = OverlayCanvas.DefaultCanvas;
            }

            return mainCanvas;
        }
    }

    /// <summary>
    /// Currency of the last shortfall message; HidePanel resets it to null.
    /// </summary>
    public Shop.Currency? lastCurrencyType;

    /// <summary>
    /// A different message arriving during display or animation hides the current one and is
    /// queued, and OnHideFinished shows it. The same text just restarts the 5 second timer. The
    /// timer uses Invoke by method name, so renaming HidePanel breaks it.
    /// </summary>
    public static void DisplayText(string text)
    {
        RalroRoSingleton<ShopNotificationGUI>.Instance.CancelInvoke("HidePanel");

        if (RalroRoSingleton<ShopNotificationGUI>.Instance.translatingSelf || RalroRoSingleton<ShopNotificationGUI>.Instance.isVisible)
        {
            if (text == RalroRoSingleton<ShopNotificationGUI>.Instance.Text.text)
            {
                RalroRoSingleton<ShopNotificationGUI>.Instance.Invoke("HidePanel", 5f);
                return;
            }

            RalroRoSingleton<ShopNotificationGUI>.Instance.HidePanel();
            RalroRoSingleton<ShopNotificationGUI>.Instance.Queue.Push(text);
        }
        else
        {
            RalroRoSingleton<ShopNotificationGUI>.Instance.Text.text = text;
            RalroRoSingleton<ShopNotificationGUI>.Instance.Show(false);
            RalroRoSingleton<ShopNotificationGUI>.Instance.Invoke("HidePanel", 5f);
        }
    }

    public void HidePanel()
    {
        RalroRoSingleton<ShopNotificationGUI>.Instance.Hide();
        RalroRoSingleton<ShopNotificationGUI>.Instance.lastCurrencyType = null;
    }

    public override void OnHideFinished(bool showPrevious = true)
    {
        if (Queue.Count > 0)
        {
            RalroRoSingleton<ShopNotificationGUI>.Instance.Text.text = Queue.Pop();
            RalroRoSingleton<ShopNotificationGUI>.Instance.Show(false);
            RalroRoSingleton<ShopNotificationGUI>.Instance.Invoke("HidePanel", 5f);
        }
    }

    /// <summary>
    /// If messages queued up while this one was appearing, it is hidden at once to move the queue
    /// along.
    /// </summary>
    public override void OnShowFinished()
    {
        if (Queue.Count > 0)
        {
            RalroRoSingleton<ShopNotificationGUI>.Instance.HidePanel();
        }
    }

    /// <summary>
    /// Worked trace: the first Coin failure shows the coin message and records Coin. A second Coin
    /// failure before the hide finds the same text visible, restarts the timer and, since the last
    /// currency was Coin, opens ShopInAppGUI with the matching item type.
    /// </summary>
    public static void OnFailNotEnoughCurrency(Shop.Currency currency)
    {
        switch (currency)
        {
            case Shop.Currency.Token:
                DisplayText(LanguageManager.Get("notification_purchase_fail_notenough_token"));
                break;

            case Shop.Currency.Coin:
                DisplayText(LanguageManager.Get("notification_purchase_fail_notenough_coin"));
                break;

            case Shop.Currency.RealMoney:
                DisplayText(LanguageManager.Get("notification_purchase_fail_notenough_coin"));
                break;

            case Shop.Currency.VideoAD:
                DisplayText(LanguageManager.Get("notification_advideo_fail"));
                break;

            default:
                DisplayText(LanguageManager.Get("notification_purchase_fail_notenough_coin"));
                break;
        }

        AudioManager.Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav.Play();

        if (RalroRoSingleton<ShopNotificationGUI>.Instance.lastCurrencyType != null && RalroRoSingleton<ShopNotificationGUI>.Instance.lastCurrencyType.Value == currency)
        {
            RalroRoSingleton<ShopInAppGUI>.Instance.Show((Shop.InAppItemType)Enum.Parse(typeof(Shop.InAppItemType), currency.ToString()));
        }

        RalroRoSingleton<ShopNotificationGUI>.Instance.lastCurrencyType = currency;
    }

    public static void OnPurchaseSuccess()
    {
        DisplayText(LanguageManager.Get("notification_purchase_success"));
    }

}
