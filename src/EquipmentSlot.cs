/*
 * Drives one equipment button of the HUD. Inventory slot events call Equip to load the item whose
 * slot matches SlotID. A press that passes every check hands the item to Equipment, spends one use
 * and marks the slot inUse. When Equipment later reports that the active equipment changed, a slot
 * still in use starts its cooldown coroutine, which fills Timer from 0 to 1 and blocks presses
 * until it completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentSlot : ControlButton
{
    public Image Icon;
    public Image Timer;
    public bool onCoolDown = false;
    public bool inUse = false;
    public Coroutine currentCooldownCoroutine;

    private int SlotID;
    public Shop.PurchasedItem CurrentItem;

    public void Start()
    {
        // Start and OnEnable both remove before adding, so the handler stays registered once when
        // both run.
        Equipment.OnActiveEquipmentChanged -= HandleOnActiveEquipmentChanged;
        Equipment.OnActiveEquipmentChanged += HandleOnActiveEquipmentChanged;
    }

    public void OnEnable()
    {
        Inventory.OnSlot1Changed += OnSlot1Changed;
        Inventory.OnSlot2Changed += OnSlot2Changed;
        Equipment.OnActiveEquipmentChanged -= HandleOnActiveEquipmentChanged;
        Equipment.OnActiveEquipmentChanged += HandleOnActiveEquipmentChanged;
    }

    public void OnDisable()
    {
        Inventory.OnSlot1Changed -= OnSlot1Changed;
        Inventory.OnSlot2Changed -= OnSlot2Changed;
        // The equipment subscription is dropped here and restored by OnEnable when the slot is
        // enabled again.
        Equipment.OnActiveEquipmentChanged -= HandleOnActiveEquipmentChanged;
    }

    private void OnSlot1Changed()
    {
        // SlotID is 0 until Equip sets it, so a slot never equipped reacts only to slot 1 changes.
        if (SlotID == 0)
            Equip(Inventory.CurrentSlot1, 0);
        Debug.Log("OnSlot1Changed");
    }

    private void OnSlot2Changed()
    {
        if(SlotID == 1)
            Equip(Inventory.CurrentSlot2, 1);
        Debug.Log("OnSlot2Changed");
    }

    private void HandleOnActiveEquipmentChanged()
    {
        if (!Player.isAlive) return;
        // Only a slot whose own press put its item in use starts a cooldown, so other slots ignore
        // the change; the flag is cleared either way.
        if (inUse && CurrentItem != null)
        {
            StartCooldown();
        }

        inUse = false;
    }

    public void Reset()
    {
        if (currentCooldownCoroutine != null)
            StopCoroutine(currentCooldownCoroutine);
        Timer.fillAmount = 1;
        onCoolDown = false;
    }

    public void Equip(Shop.PurchasedItem item, int slotID)
    {
        CurrentItem = item;
        SlotID = slotID;
        Timer.gameObject.SetActive(item != null);
        Button.targetGraphic.enabled = item != null;
        Refresh();
        if (item != null)
        {
            Icon.sprite = item.Item.Sprite;        
        }
    }

    public void StartCooldown()
    {
        currentCooldownCoroutine = StartCoroutine(CooldownEnumerator());
        // Switching off and then on leaves the timer object active even if Equip had hidden it.
        Timer.gameObject.SetActive(false);
        Timer.gameObject.SetActive(true);
    }

    IEnumerator CooldownEnumerator()
    {
        onCoolDown = true;
        float t = 0;
        float duration = CurrentItem.CurrentLevel.CoolDown;
        while (t < 1)
        {
            if(Player.isAlive && GameControl.GameStarted)
            { 
                // The fill rises by 1/CoolDown per live second: with CoolDown 4, t reaches 1 after
                // 4 seconds in which the player was alive and the game started, and paused frames
                // add nothing.
                t += Time.deltaTime / duration;
                Timer.fillAmount = t;
            }
            yield return null;
        }
        onCoolDown = false;
    }

    public void OnButtonDown()
    {
        if (!Player.isAlive) return;
        if (!onCoolDown && !inUse && GameControl.GameStarted && CurrentItem != null)
        {
            ControllGUI.Instance.Timer.OnButtonDown();
            Equipment.ChangeEquipment(EquipFrom.Slot, CurrentItem);
            CurrentItem.DecreaseUsesCount();
            inUse = true;
            Timer.fillAmount = 0;
        }
        else
        {
            // Reached when on cooldown, already in use, before the game starts or with no item.
            AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_UI_Pickup_Fail_01_wav.Play();
        }
    }
}
