using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo.Attributes;
using Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up shown on entering a menu for each item that broke, ran out of rent uses or of stolen
/// time since the player last saw it: one item at a time, each closed by a press. Afterwards such
/// items are taken off the knight, so the next level starts without them.
/// </summary>
[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ItemDamaged")]
public class ItemDamagedGUI : RalroRoSingleton<ItemDamagedGUI>
{
    /// <summary>
    /// Static so a new Show can stop a previous run before starting another.
    /// </summary>
    private static Coroutine CurrentCoroutine;
    public Image Item;
    public Text ItemName;
    public Text Reason;

    protected Canvas mainCanvas;
    protected Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = ScreenSpaceCanvas.Get(1005, true);
            }
            return mainCanvas;
        }
    }

    private HerpElement[] herpElements;
    public HerpElement[] HerpElements
    {
        get
        {
            if (herpElements == null)
            {
                herpElements = transform.GetComponentsInChildren<HerpElement>(true);
            }
            return herpElements;
        }
    }

    /// <summary>
    /// With nothing to report, onclose runs at once and the pop-up is never activated.
    /// </summary>
    public static void Show(Action onclose)
    {
        List<PurchasedItem> items = Inventory.RecentlyDamaged;
        if (items.Count > 0)
        {
            RalroRoSingleton<ItemDamagedGUI>.Instance.init();
            CurrentCoroutine = RalroRoSingleton<ItemDamagedGUI>.Instance.StartCoroutine(RalroRoSingleton<ItemDamagedGUI>.Instance.ShowEnumerator(items, onclose));
        }
        else
        {
            onclose();
        }
    }

    private void init()
    {
        gameObject.SetActive(true);
        if (CurrentCoroutine != null)
        {
            StopCoroutine(CurrentCoroutine);
        }
        cachedTransform.SetParent(MainCanvas.transform, false);
        foreach (var element in HerpElements)
        {
            element.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Why the item can no longer be used: out of rent uses, out of stolen time, or broken.
    /// </summary>
    public static string ReasonOf(PurchasedItem item)
    {
        if (item.Rented && item.Rented.UsesLeft <= 0)
        {
            return LanguageManager.Get("item_durability_warning_outofuse");
        }
        if (item.Stolen && !item.Stolen.EligibleToEquip)
        {
            return LanguageManager.Get("item_durability_warning_timeout");
        }
        return LanguageManager.Get("item_durability_warning_needrepair");
    }

    private IEnumerator ShowItemEnumerator(PurchasedItem item)
    {
        Item.sprite = item.Item.Sprite;
        ItemName.text = item.Item.Name.Value;
        Reason.text = ReasonOf(item);
        Inventory.ItemDamagedSeen(item);

        foreach (var element in HerpElements)
        {
            element.show();
        }
        AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Impact_Armor_Smorgan_wav.Play();

        // A short pause, skippable by a press, then the pop-up waits for a press or a key.
        yield return CoroutineHandler.WaitForSecondsOrClick(0.5f);
        while (!Input.GetMouseButton(0) && !Input.anyKey)
        {
            yield return null;
        }

        foreach (var element in HerpElements)
        {
            element.hide();
        }
        yield return CoroutineHandler.WaitForSecondsOrClick(0.5f);
    }

    private IEnumerator ShowEnumerator(List<PurchasedItem> items, Action onclose)
    {
        foreach (var item in items)
        {
            yield return StartCoroutine(ShowItemEnumerator(item));
        }

        // The reported items come off the knight, so they no longer count as worn.
        Inventory.RemoveExpiredRentedItems();
        Inventory.RemoveExpiredStolenItems();
        Inventory.RemoveDamagedItems();
        Store.Save();

        // Hidden before onclose, so the callback can open another screen cleanly.
        gameObject.SetActive(false);
        onclose();
    }
}
