using System;
using RalroRo.Attributes;
using Shop;

/// <summary>
/// The craft tab: a carousel of the player's helmets, the sockets of the chosen one, and the
/// enchantments the player owns. An enchantment crafted into a socket leaves the owned list and
/// comes back when it is taken out; the extra-slot enchantment adds a socket for good.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Craft")]
public class ShopCraftGUI : ShopGUI<ShopCraftGUI>
{
    public CraftSwitcherGUI Switcher;
    public CurrentCraftGUI CurrentCraft;

    /// <summary>
    /// Whether the hint about buying the extra slot is still to be shown on this visit.
    /// </summary>
    public bool showWarning = true;

    [NonSerialized]
    private PurchasedItem currentItem;

    /// <summary>
    /// The helmet chosen in the carousel, which crafting and taking out act on.
    /// </summary>
    public PurchasedItem CurrentItem
    {
        get
        {
            return currentItem;
        }
        private set
        {
            currentItem = value;
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        showWarning = true;
        Refresh();
    }

    /// <summary>
    /// Called by the carousel when it lands on a helmet; the carousel then redraws the sockets.
    /// </summary>
    public static void ChangeHelmet(PurchasedItem helmet)
    {
        RalroRoSingleton<ShopCraftGUI>.Instance.CurrentItem = helmet;
    }

    /// <summary>
    /// Redraws the carousel and the sockets of its helmet first, then the owned enchantments.
    /// </summary>
    public static void Refresh()
    {
        RalroRoSingleton<ShopCraftGUI>.Instance.CurrentCraft.Refresh();
        RalroRoSingleton<ShopCraftGUI>.Instance.Switcher.Refresh();
    }

    /// <summary>
    /// Crafts the enchantment into the chosen helmet, if it has a free socket (or the enchantment
    /// is the extra slot) and does not hold that enchantment already.
    /// </summary>
    public static void Craft(PurchasedItem enchant)
    {
        Crafter.TryToEnchant(RalroRoSingleton<ShopCraftGUI>.Instance.CurrentItem, enchant, OnCraftSuccess, OnFailMoreThanOne, OnFailOutOfSocket);
    }

    /// <summary>
    /// Takes the enchantment out of the chosen helmet and gives it back to the player.
    /// </summary>
    public static void RemoveCraft(PurchasedItem enchant)
    {
        Crafter.TryToDecraft(RalroRoSingleton<ShopCraftGUI>.Instance.CurrentItem, enchant);
        Equipment.RefreshSkills();
        Store.Save();
        Refresh();
    }

    /// <summary>
    /// The socket that took the enchantment plays its craft effect, which counts toward the craft
    /// achievements; the extra slot takes no socket.
    /// </summary>
    static void OnCraftSuccess(PurchasedItem helmet, PurchasedItem enchant)
    {
        Equipment.RefreshSkills();
        Store.Save();
        Refresh();

        int slot = helmet.EnchantsID.IndexOf(enchant);
        if (slot >= 0)
        {
            RalroRoSingleton<ShopCraftGUI>.Instance.CurrentCraft.OnCraft(slot);
        }
    }

    static void OnFailMoreThanOne(PurchasedItem helmet, PurchasedItem enchant)
    {
        ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_craft_fail_alreadycrafted", enchant.Item.Name, helmet.Item.Name));
    }

    static void OnFailOutOfSocket()
    {
        ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_craft_fail_nosocket"));
    }
}
