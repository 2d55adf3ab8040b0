/*
 * Shows a popup with an achievement's name, description and icon, then hides it three seconds
 * later. Requests that arrive while the popup is visible or still moving are stacked instead.
 * DisplayText either fills and shows the panel or pushes onto the stack. A delayed Invoke of
 * HidePanel hides the panel, and the OnHideFinished override pops the next entry and repeats the
 * same fill, show and timed-hide cycle.
 */
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Achievement")]
public class AchievementsGUI : ShopGUI<AchievementsGUI>
{
    public Text Title;
    public Text Description;
    public Image Icon;
    /// <summary>
    /// Despite the name this is a stack, so pending achievements are shown last-in first-out.
    /// </summary>
    public Stack<Achievement> Queue = new Stack<Achievement>();

    protected override Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = OverlayCanvas.Get(1);
            }
            return mainCanvas;
        }
    }

    public static void DisplayText(Achievement ach)
    {
        // Filling the texts now would overwrite the achievement already on screen, so it waits on
        // the stack until the current hide finishes.
        if (Instance.translatingSelf || Instance.isVisible)
        {
            Instance.Queue.Push(ach);
        }
        else
        {
            Instance.Title.text = ach.Name.Value;
            // Unfinished achievements show their alternative description rather than the completed
            // one.
            if (ach.Completed)
            {
                Instance.Description.text = ach.Description.Value;
            }
            else
            {
                Instance.Description.text = ach.InCompletedDescription.Value;
            }
            Instance.Icon.sprite = ach.Icon;
            Instance.Show(false);
            // Invoke looks the method up by its string name, so renaming HidePanel silently stops
            // the auto-hide.
            Instance.Invoke("HidePanel", 3f);
        }
    }

    public void HidePanel()
    {
        Instance.Hide();
    }

    public override void OnHideFinished(bool showPrevious = true)
    {
        base.OnHideFinished(showPrevious);
        // Each finished hide pops one entry and starts another timed showing, so the chain keeps
        // going until the stack is empty.
        if (Queue.Count > 0)
        {
            Achievement a = Queue.Pop();
            Instance.Title.text = a.Name.Value;
            if (a.Completed)
            {
                Instance.Description.text = a.Description.Value;
            }
            else
            {
                Instance.Description.text = a.InCompletedDescription.Value;
            }
            Instance.Icon.sprite = a.Icon;
            Instance.Show(false);
            Instance.Invoke("HidePanel", 3f);
        }
    }
}
