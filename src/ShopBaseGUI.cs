using System.Collections.Generic;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The shop's main screen, the first panel of the shop's stack: a button for each tab (buy,
/// equip, craft, repair, the Bugaboo search, social), each with its warning flag and description
/// bubble, and the badges of the running repair and search. A tap on a button opens its tab over
/// this screen; closing the tab brings the screen back. The back button leaves the shop for the
/// screen it was opened from.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Base")]
public class ShopBaseGUI : ShopGUI<ShopBaseGUI>
{
    /// <summary>
    /// Set by the screens of a played field (level selector, pause, result) before they load the
    /// shop, so that leaving the shop goes back to the level selector rather than the main menu.
    /// </summary>
    public static bool FromLevelSelector;

    public ShopBaseElementGUI BuyButton;
    public ShopBaseElementGUI EquipButton;
    public ShopBaseElementGUI CraftButton;
    public ShopBaseElementGUI RepairButton;
    public ShopBaseElementGUI BugabooButton;
    public ShopBaseElementGUI SocialButton;
    public ShopBaseStaticElementGUI CurrentRepairBadge;
    public ShopBaseStaticElementGUI BugabooBadge;

    private ShopBaseElementGUI[] elements;

    private IEnumerable<ShopBaseElementGUI> Elements
    {
        get
        {
            if (elements == null)
            {
                elements = GetComponentsInChildren<ShopBaseElementGUI>(true);
            }
            return elements;
        }
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        Bind(BuyButton, OnBuyButton);
        Bind(EquipButton, OnEquipButton);
        Bind(CraftButton, OnCraftButton);
        Bind(RepairButton, OnRepairButton);
        Bind(BugabooButton, OnBugabooButton);
        Bind(SocialButton, OnSocialButton);
    }

    static void Bind(ShopBaseElementGUI element, UnityEngine.Events.UnityAction action)
    {
        if (element != null)
        {
            element.OnDoubleClick.RemoveListener(action);
            element.OnDoubleClick.AddListener(action);
        }
    }

    /// <summary>
    /// The screen opens once the pop-ups of items that broke or ran out while away are closed, and
    /// with it the bar of the player's coins, tokens and lives, which stays over every panel.
    /// </summary>
    public override void Start()
    {
        base.Start();
        ItemDamagedGUI.Show(() =>
        {
            Show(false);
            RalroRoSingleton<TopCurrencyBarGUI>.Instance.Show();
        });
    }

    /// <summary>
    /// Unlike the tabs, the shop's first screen is not closed by a tap on it; the back button
    /// leaves the shop.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public override void OnShow()
    {
        base.OnShow();
        if (CurrentRepairBadge != null)
        {
            CurrentRepairBadge.show();
        }
        if (BugabooBadge != null)
        {
            BugabooBadge.show();
        }
    }

    public override void OnShowFinished()
    {
        base.OnShowFinished();
        RefreshWarns();
    }

    public override void OnHide()
    {
        base.OnHide();
        HideBubbles(null);
    }

    /// <summary>
    /// Sets each button's warning flag from its own condition, then pops the bubble of the button
    /// with the highest priority above 0 (newly bought gear to equip) so the player sees why.
    /// While the screen is hidden nothing is done; showing it again refreshes the flags.
    /// </summary>
    public static void RefreshWarns()
    {
        if (!Initialized || !Instance.isVisible)
        {
            return;
        }

        ShopBaseElementGUI first = null;
        foreach (ShopBaseElementGUI element in Instance.Elements)
        {
            element.RefreshWarn();
            if (element.warnPriority > 0 && (first == null || element.warnPriority > first.warnPriority))
            {
                first = element;
            }
        }

        if (first != null)
        {
            first.ShowDescription();
        }
    }

    /// <summary>
    /// Closes the description bubbles of every button but the given one (null closes all).
    /// </summary>
    public static void HideBubbles(ShopBaseElementGUI except)
    {
        if (!Initialized)
        {
            return;
        }

        foreach (ShopBaseElementGUI element in Instance.Elements)
        {
            if (element != except)
            {
                element.Hide();
            }
        }
    }

    public void OnBuyButton()
    {
        RalroRoSingleton<ShopBuyGUI>.Instance.Show();
    }

    public void OnEquipButton()
    {
        RalroRoSingleton<ShopEquipGUI>.Instance.Show();
    }

    public void OnCraftButton()
    {
        RalroRoSingleton<ShopCraftGUI>.Instance.Show();
    }

    public void OnRepairButton()
    {
        RalroRoSingleton<ShopRepairGUI>.Instance.Show();
    }

    public void OnBugabooButton()
    {
        RalroRoSingleton<ShopAskGUI>.Instance.Show();
    }

    public void OnSocialButton()
    {
        RalroRoSingleton<ShopSocialGUI>.Instance.Show();
    }

    /// <summary>
    /// Leaves the shop: back to the level selector when the shop was opened from a field,
    /// otherwise to the main menu.
    /// </summary>
    public void OnBackButton()
    {
        Shop.Store.Save();
        if (FromLevelSelector)
        {
            FromLevelSelector = false;
            SceneManager.LoadLevel("LevelSelector");
        }
        else
        {
            SceneManager.LoadLevel("MainMenu");
        }
    }
}
