using RalroRo.Attributes;
using Shop;
using UnityEngine.UI;

/// <summary>
/// The buy tab: lists of helmets, armors, equipment and enchantments to buy or upgrade, and the
/// items on offer for rent. A purchase or rent is paid through the Store; a shortage is told by
/// the notification panel.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ShopPanels/Buy")]
public class ShopBuyGUI : ShopGUI<ShopBuyGUI>
{
    /// <summary>
    /// The lists of the tab; Rent lists the items on offer for rent.
    /// </summary>
    public enum BuyPanelType
    {
        Helmet,
        Armor,
        Equipment,
        Enchant,
        Rent
    }

    public BuySwitcherGUI Switcher;
    public Button HelmetTab;
    public Button ArmorTab;
    public Button EquipmentTab;
    public Button EnchantTab;
    public Button RentTab;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        BindTab(HelmetTab, BuyPanelType.Helmet);
        BindTab(ArmorTab, BuyPanelType.Armor);
        BindTab(EquipmentTab, BuyPanelType.Equipment);
        BindTab(EnchantTab, BuyPanelType.Enchant);
        BindTab(RentTab, BuyPanelType.Rent);
    }

    void BindTab(Button tab, BuyPanelType type)
    {
        if (tab != null)
        {
            tab.onClick.RemoveAllListeners();
            tab.onClick.AddListener(() => SelectType(type));
        }
    }

    /// <summary>
    /// Opening the tab redraws the current list at its place, as prices and ownership may have
    /// changed meanwhile.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        Switcher.CurrentType = Switcher.CurrentType;
    }

    public void SelectType(BuyPanelType type)
    {
        Switcher.CurrentType = type;
    }

    /// <summary>
    /// Buys the item at level 0, or the given next level of the owned copy.
    /// </summary>
    public static void Buy(Item item, int level)
    {
        Store.TryToPurchase(item, level, OnSuccess, OnFailNotEnoughCurrency);
    }

    public static void Rent(PurchasedItem item)
    {
        Store.TryToRent(item, OnSuccess, OnFailNotEnoughCurrency);
    }

    static void OnSuccess(PurchasedItem item)
    {
        ShopNotificationGUI.OnPurchaseSuccess();
        AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_Unlock_01_wav.Play();
        Inventory.ItemListChanged();
        RalroRoSingleton<ShopBuyGUI>.Instance.Switcher.Refresh(false);
    }

    static void OnFailNotEnoughCurrency(Currency currency)
    {
        ShopNotificationGUI.OnFailNotEnoughCurrency(currency);
    }
}
