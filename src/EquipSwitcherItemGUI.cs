/*
 * A single row in the equipment switcher that shows an item's icon, name, upgrade stars, enchants
 * and condition. The background is coloured by whether the item is equipped. Setup binds the row
 * to an item and wires its click event to equip or unequip through ShopEquipGUI, sending damaged
 * or repairing items to the repair screen instead. Update keeps a stolen item's remaining time
 * current, and pressing down opens the item description.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RalroRo.Helpers;
using UnityEngine.Events;

public class EquipSwitcherItemGUI : UnityEngine.UI.Selectable, IPointerClickHandler
{
    public Image Icon;
    public Image RentIcon;
    public Image BackGround;
    public Text ConditionValue;
    public ImageGroup Stars;
    public Text Title;
    public Text LockedText;
    public Image LockedImage;
    public EnchantsGroup Enchants;

    /// <summary>
    /// Both background colours use 0.8 alpha; the equipped flag picks between them.
    /// </summary>
    public static Color EquippedBackGroundColor = new Color(0.086f, 0.6f, 0.192f, 0.8f);
    public static Color UnequippedBackGroundColor = new Color(0.172f, 0.435f, 0.709f, 0.8f);

    bool m_quiped = false;
    bool equiped
    {
        // Setting the flag also recolours the background, so the stored state and the colour
        // always change together.
        set
        {
            m_quiped = value;
            BackGround.color = value ? EquippedBackGroundColor : UnequippedBackGroundColor;
        }
    }

    Shop.PurchasedItem item;
    EquipSwitcherGUI switcher;
    public Sprite DamagedIcon;
    public Sprite RentedIcon;
    public Sprite StolenIcon;

    public void Setup(Shop.PurchasedItem item, bool equiped, EquipSwitcherGUI switcher)
    {
        this.item = item;

        Icon.sprite = item.Item.Sprite;
        Title.text = item.Item.Name.Value;
        RentIcon.sprite = DamagedIcon;

        // check for repairing/damaged items..
        if (item.UnderRepair)
        {
            LockedImage.gameObject.SetActive(true);
            LockedText.text = LanguageManager.Get("item_underrepair");
        }
        else if (item.BadlyDamaged)
        {
            LockedImage.gameObject.SetActive(true);
            LockedText.text = LanguageManager.Get("item_badlydamaged");
        }
        else
            LockedImage.gameObject.SetActive(false);

        Enchants.Set(item, null);
        // Stars are shown only when the item has more than one upgrade level; otherwise the star
        // group is emptied.
        if (item.Item.UpgradeLevelCount > 1)
        {
            Stars.Capacity = item.Item.UpgradeLevelCount;
            Stars.Count = item.Level;
        }
        else
            Stars.Capacity = 0;

        // Rented is checked before Stolen, so each branch sets its own corner icon and condition
        // text.
        if (item.Rented)
        {
            RentIcon.sprite = RentedIcon;
            ConditionValue.text = item.Rented.UsesLeft + " Uses left";
        }
        else if (item.Stolen)
        {
            RentIcon.sprite = StolenIcon;
            ConditionValue.text = item.Stolen.TimeLeft.GetFormattedTime() + " time left";
        }
        else
        {
            RentIcon.sprite = DamagedIcon;

            // A max durability of zero or less means the item never wears out; otherwise 0.73
            // durability reads "Condition: 73%".
            if (item.CurrentLevel.MaxDurability <= 0)
                ConditionValue.text = "Condition: Eternal";
            else
                ConditionValue.text = "Condition: " + (int)(item.normalizedDurability * 100) + "%";
        }

        this.equiped = equiped;
        this.switcher = switcher;

        // The item with ID 8 gets a tutorial sequence element at step 7 of sequence 0, anchored to
        // the icon and marked as the final step.
        if (item.ItemID == 8)
        {
            var sequenceElement = gameObject.AddComponent<TutorialSequenceElement>();
            sequenceElement.Step = 7;
            sequenceElement.SequenceID = 0;
            sequenceElement.Text = new LanguageKey("tutorial_shop_hint_8");
            sequenceElement.followTransform = new TransformValue(Icon.transform, Icon.transform);
            sequenceElement.Final = true;
        }

        // Removing the handler first keeps only one OnEquipButton listener when a recycled row is
        // set up again.
        click.RemoveListener(OnEquipButton);
        click.AddListener(OnEquipButton);
    }

    public UnityEvent click;
    public void OnEquipButton()
    {
        // A damaged or repairing item cannot be equipped; the press opens the repair screen and
        // stops there.
        if (item.BadlyDamaged || item.UnderRepair)
        {
            RalroRoSingleton<ShopRepairGUI>.Instance.Show(false);
            return;
        }

        // The flag from Setup decides whether the press equips or unequips; it is not re-read from
        // the item.
        if (m_quiped)
            ShopEquipGUI.UnEquip(item);
        else
            ShopEquipGUI.Equip(item, switcher.CurrentType);

        AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_Unlock_01_wav.Play();
    }

    public void Update()
    {
        if (item != null && item.Stolen)
        {
            ConditionValue.text = item.Stolen.TimeLeft.GetFormattedTime() + " time left";
        }
    }

    /// <summary>
    /// This overrides Selectable's pointer-down handling without calling the base method and opens
    /// the item description instead.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        DescriptionGUI.TryToOpen(eventData, item);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        click.Invoke();
    }
}
