/*
 * Shows the item currently being repaired in the shop, or an empty slot when nothing is repairing.
 * Refresh switches the widgets between those two states and, while busy, enables this component so
 * Update can redraw the countdown, percentage, fill bar and speed-up price every frame. A static
 * finish event from Repairer is subscribed in OnEnable and dropped in OnHide; when it fires, the
 * repair screen is refreshed and a sound plays. New repairs start only when the slot is free, and
 * speeding up charges the current repair price through the store before finishing the repair.
 */
using UnityEngine;
using UnityEngine.UI;
using Shop;
using RalroRo.Helpers;

public class CurrentRepairGUI : MonoBehaviour
{
    public Image Timer;
    public Image Icon;
    public Text Empty;
    public Text Time;
    public Button SpeedUp;
    public Text Title;
    public Text Percentage;
    public UnityEngine.UI.RalroRoText SpeedUpPrice;
    public Text SelectAnItem;
    public Text AllItemRepaired;
    public AudioSourceComp TickSound;

    public void OnEnable()
    {
        // Removing before adding keeps a single subscription even if OnEnable runs again without
        // OnHide in between.
        Repairer.OnItemRepairFinished -= OnItemRepaired;
        Repairer.OnItemRepairFinished += OnItemRepaired;

        Refresh();
    }

    public void OnHide()
    {
        Repairer.OnItemRepairFinished -= OnItemRepaired;

        if (TickSound != null)
            TickSound.Stop();
    }

    /// <summary>
    /// The slot counts as free whenever Repairer has no current repair.
    /// </summary>
    public bool Available { get { return Repairer.CurrentRepair == null; } }

    public void Refresh()
    {
        // Turning the component off while the slot is free also stops Update from running.
        enabled = !Available;
        Timer.enabled = false;
        if (!Available)
        {
            Icon.enabled = true;
            Empty.enabled = false;
            Title.enabled = true;
            SelectAnItem.enabled = false;
            AllItemRepaired.enabled = false;
            Title.gameObject.SetActive(true);
            Timer.enabled = true;

            Icon.sprite = Repairer.CurrentRepair.Item.Sprite;
            Title.text = Repairer.CurrentRepair.Item.Name.Value;
            SpeedUp.gameObject.SetActive(true);
            SpeedUpPrice.text = Repairer.CurrentRepair.RepairPrice.TagFormattedPrice;
            Percentage.enabled = true;
            Time.gameObject.SetActive(true);

            // The previous tick sound is stopped before a new one is started, so repeated
            // refreshes do not leave earlier instances playing.
            if (TickSound != null)
                TickSound.Stop();

            TickSound = AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerAlert_02_wav.Play();
            TickSound.volume = 0.3f;
        }
        else
        {
            Timer.fillAmount = 1;
            Icon.enabled = false;
            Empty.enabled = true;
            Title.gameObject.SetActive(false);
            Title.enabled = false;
            SelectAnItem.enabled = Inventory.DamagedItems.Count > 0;
            AllItemRepaired.enabled = Inventory.DamagedItems.Count == 0;
            Percentage.enabled = false;
            SpeedUp.gameObject.SetActive(false);
            Time.gameObject.SetActive(false);

            if (TickSound != null)
                TickSound.Stop();
        }
    }

    public void Update()
    {
        // Update only redraws while durability is still below 1.
        if (!Available && Repairer.CurrentRepair.normalizedDurability < 1)
        {
            var remainings = Repairer.CurrentRepair.RepairTimeRemained;
            // Days are folded into the hour field, so 1 day, 3 hours, 5 minutes and 9 seconds
            // prints as "27:05:09".
            Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainings.Hours + remainings.Days * 24, remainings.Minutes, remainings.Seconds);
            // The localized text of the LanguageText key is used as the format string; a
            // durability of 0.456 is truncated to 45.
            Percentage.text = string.Format(Percentage.GetComponent<UnityEngine.UI.LanguageText>().Key.Value, (int)(Repairer.CurrentRepair.normalizedDurability * 100));
            Timer.fillAmount = Repairer.CurrentRepair.normalizedDurability;
            SpeedUpPrice.text = Repairer.CurrentRepair.RepairPrice.TagFormattedPrice;
        }
    }

    /// <summary>
    /// The finished item passed in is not used; the whole repair screen is refreshed instead.
    /// </summary>
    void OnItemRepaired(PurchasedItem obj)
    {
        ShopRepairGUI.Refresh();
        AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerOut_wav.Play();
    }

    public void StartRepair(PurchasedItem item, bool repairingEquippedItem)
    {
        // When a repair is already running, the call does nothing.
        if (Available)
        {
            Repairer.StartNewRepair(item, repairingEquippedItem);
            ShopRepairGUI.Refresh();
        }
    }

    public void OnSpeedUP()
    {
        // On a successful purchase the current repair is finished at once; otherwise OnFail
        // reports the missing currency.
        Store.TryToPurchase(Repairer.CurrentRepair.RepairPrice,
            () => Repairer.FinishedCurrentRepair(),
            OnFail);
    }

    public void OnFail(Currency type)
    {
        ShopNotificationGUI.OnFailNotEnoughCurrency(type);
    }
}
