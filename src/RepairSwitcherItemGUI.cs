/*
 * One row in the repair list that shows a damaged item's icon, name and condition. The background
 * is blended from red to green by durability. Its button starts a repair of that item through
 * ShopRepairGUI, and it is only clickable while no other repair is running.
 */
using UnityEngine;
using Shop;
using UnityEngine.UI;

public class RepairSwitcherItemGUI : RalroRoBehaviour
{
    public Image Icon;
    public Image BackGround;
    public Text Condition;
    public Text Title;
    public Button button;
    public static Color DamagedBackGroundColor = new Color(1, 0, 0, 1);
    public static Color GoodBackGroundColor = new Color(0.086f, 0.6f, 0.192f, 1f);
    PurchasedItem selectedItem;

    float durability
    {
        // Durability 0 gives the damaged colour and 1 the good colour; 0.5 lands halfway and reads
        // "50%".
        set
        {
            BackGround.color = Color.Lerp(DamagedBackGroundColor, GoodBackGroundColor, value);
            Condition.text = (int)(value * 100) + "%";
        }
    }

    public void Setup(PurchasedItem item)
    {
        selectedItem = item;
        Icon.sprite = item.Item.Sprite;
        Title.text = item.Item.Name.Value;
        durability = item.normalizedDurability;
        // The button is enabled only while the repair slot is free, so a second repair cannot be
        // queued from this row.
        button.interactable = RalroRoSingleton<ShopRepairGUI>.Instance.CurrentRepair.Available;
    }

    public void OnRepairButton()
    {
        ShopRepairGUI.StartRepair(selectedItem);
    }
}
