/*
 * Presents each recently unlocked item in turn on a dedicated canvas, showing its sprite, its name
 * and what unlocked it, then calls the caller's close callback. Show calls the callback at once
 * when nothing is pending. Otherwise it resets the panel through init and starts ShowEnumerator,
 * which fades the panel in, runs ShowItemEnumerator for each item one after another, then fades
 * out and deactivates before calling back. The running coroutine is kept in a static field so a
 * later Show can stop it first.
 */
using System;
using System.Collections;
using System.Text;
using RalroRo.Attributes;
using Shop;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Unlock")]
public class UnlockItemGUI : RalroRoSingleton<UnlockItemGUI>
{
    private static Coroutine CurrentCoroutine;
    public Image Item;
    public Text ItemName;
    public Text UnlockedBy;
    public AudioSourceComp currentVoiceOver;
    protected Canvas mainCanvas;
    protected Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                // Fetched once and cached; the Unity object test fetches it again after the canvas
                // is destroyed.
                mainCanvas = ScreenSpaceCanvas.Get(1005);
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
                // Child lists are gathered on first use and cached, so children added afterwards
                // are not included.
                herpElements = transform.GetComponentsInChildren<HerpElement>();
            }
            return herpElements;
        }
    }

    private Graphic[] canvasRenderes;
    public Graphic[] CanvasRenderes
    {
        get
        {
            if (canvasRenderes == null)
            {
                canvasRenderes = GetComponentsInChildren<Graphic>();
            }
            return canvasRenderes;
        }
    }

    public static void Show(Action onclose)
    {
        if (Inventory.RecentlyUnlocked.Count > 0)
        {
            RalroRoSingleton<UnlockItemGUI>.Instance.init();
            CurrentCoroutine = RalroRoSingleton<UnlockItemGUI>.Instance.StartCoroutine(RalroRoSingleton<UnlockItemGUI>.Instance.ShowEnumerator(onclose));
        }
        else
        {
            // With nothing to present, the caller continues immediately.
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
        this.cachedTransform.SetParent(this.MainCanvas.transform, false);
        foreach (var item in HerpElements)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in CanvasRenderes)
        {
            // The CanvasRenderer alpha is zeroed because CrossFadeAlpha works on that renderer
            // value, so ShowEnumerator's fade starts from invisible.
            item.GetComponent<CanvasRenderer>().SetColor(item.color.SetAlpha(0f));
        }
    }

    private IEnumerator ShowItemEnumerator(Item item)
    {
        Item.sprite = item.Sprite;
        ItemName.text = item.Name.Value;
        var s = new StringBuilder();
        // Builds one line per dependency, in the order achievements, completed levels, purchased
        // items.
        foreach (var key in item.GetLevel().AchievementDependencies)
        {
            s.AppendLine("Achievement completed: " + key.Achievement.Name);
        }
        foreach (var key in item.GetLevel().LevelDependencies)
        {
            s.AppendLine("Level completed: " + LanguageManager.Get("field_" + key.Field.ToString().ToLower() + "_name") + " - " + Level.RealLevelName(key.Field, key.Level));
        }
        foreach (var key in item.GetLevel().Dependencies)
        {
            s.AppendLine("Item purchased: " + Store.GetItemByID(key.ItemID).Name);
        }
        UnlockedBy.text = s.ToString();
        currentVoiceOver = item.UnlockVoiceOver.PlayOverlay();

        // The pause ends after 0.5 seconds, or earlier on a click.
        yield return CoroutineHandler.WaitForSecondsOrClick(0.5f);
        foreach (var item2 in RalroRoSingleton<UnlockItemGUI>.Instance.HerpElements)
        {
            item2.show();
        }
        // The item is marked as seen once its elements are shown.
        Inventory.ItemUnlockSeen(item);
        AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_Unlock_01_wav.Play();
        GUIFireWork.PopRandom();
        GUIFireWork.PopRandom();
        // Waits for any button or key from the skipped pause to be released, then for a new press.
        while (Input.GetMouseButton(0) || Input.anyKey)
        {
            yield return null;
        }
        while (!Input.GetMouseButton(0) && !Input.anyKey)
        {
            yield return null;
        }
        // The voice-over is cut off when the player moves on.
        if (currentVoiceOver != null)
        {
            currentVoiceOver.Stop();
        }

        foreach (var item3 in RalroRoSingleton<UnlockItemGUI>.Instance.HerpElements)
        {
            item3.hide();
        }
        yield return CoroutineHandler.WaitForSecondsOrClick(0.5f);
    }

    private IEnumerator ShowEnumerator(Action onclose)
    {
        foreach (var a in CanvasRenderes)
        {
            // Passing true ignores time scale, so the fades run even while the game is paused.
            a.CrossFadeAlpha(1f, 0.5f, true);
        }

        foreach (var item in Inventory.RecentlyUnlocked)
        {
            // Each item's coroutine finishes before the next one starts.
            yield return StartCoroutine(ShowItemEnumerator(item));
        }
        foreach (var a in CanvasRenderes)
        {
            a.CrossFadeAlpha(0f, 0.5f, true);
        }
        yield return CoroutineHandler.WaitForSecondsOrClick(0.5f);
        gameObject.SetActive(false);
        onclose();
    }
}
