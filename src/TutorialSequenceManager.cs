/*
 * Runs tutorial sequences from shared static state: an active sequence ID, where -1 means none,
 * and a current step number. StartSequence checks that the sequence may show, resets the step to
 * 0, finds the matching element and makes every collected canvas non-interactive. Each element's
 * Completed call advances the step and looks for the next element, and a Final element records the
 * sequence as done and restores interaction. When the next element is not found yet, the lookup
 * retries after a 0.3 second delay.
 */
using System;
using System.Collections.Generic;
using Shop;
using UnityEngine;

public static class TutorialSequenceManager
{
    private static int currentStep;
    /// <summary>
    /// Starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public static event Action OnStepChanged = () => {;};
    private static int activeSequenceID = -1;
    private static TutorialSequenceElement currentElement;
    private static int tryCounter;
    private static List<GameObject> canvases = new List<GameObject>();

    public static int ActiveSequenceID
    {
        get { return activeSequenceID; }
        set
        {
            activeSequenceID = value;
            Debug.Log(activeSequenceID);
        }
    }

    public static int CurrentStep
    {
        get { return currentStep; }
        set
        {
            currentStep = value;
            OnStepChanged();
        }
    }

    public static void StartSequence(int sequenceID)
    {
        if (!SequenceCanShow(sequenceID))
        {
            return;
        }
        if (ActiveSequenceID != sequenceID)
        {
            // The list is replaced before FindNextItem runs, so its RefreshGroups call affects
            // nothing until the canvases are collected below.
            canvases = new List<GameObject>();
            Debug.Log("StartSequence - " + sequenceID);
            ActiveSequenceID = sequenceID;
            CurrentStep = 0;
            FindNextItem();
            foreach (var item in GameObject.FindObjectsOfType<Canvas>())
            {
                canvases.Add(item.gameObject);
            }
            canvases.Add(OverlayCanvas.Instance.gameObject);
            canvases.Add(ScreenSpaceCanvas.Instance.gameObject);
            canvases.Add(WorldSpaceCanvasGUI.Instance.gameObject);
            RefreshGroups(true);
        }
    }

    private static void StopCurrent()
    {
        RefreshGroups(false);
    }

    public static bool SequenceCanShow(int sequenceID)
    {
        // Sequences already recorded as finished never show again; beyond that only sequence 0 has
        // a rule, and any other ID returns false.
        if (BrisabexData.Instance.TutorialSequences.Contains(sequenceID))
        {
            return false;
        }
        switch (sequenceID)
        {
            case 0:
                // Sequence 0 needs at least 1000 coins and store item 8 neither purchased nor
                // locked.
                var flag = Shop.Store.Instance.Items.Find(i => i.ID == 8);
                return UserData.TotalCoins >= 1000 && !(Inventory.PurchasedItems.Contains(t => t.ItemID == 8)) && !flag.Locked;
        }
        return false;
    }

    private static void RefreshGroups(bool enable)
    {
        foreach (var c in canvases)
        {
            if(c == null)
            {
                continue;
            }
            var group = c.GetComponent<CanvasGroup>();
            if (!group)
            {
                // Canvases without a group get one so interactivity can be toggled; enable true
                // blocks input on all of them.
                group = c.gameObject.AddComponent<CanvasGroup>();
            }
            group.alpha = 0f;
            group.alpha = 1f;
            group.interactable = !enable;
        }
    }

    public static void Completed(TutorialSequenceElement tutorialSequenceElement)
    {
        if(ActiveSequenceID < 0)
        {
            return;
        }
        // Reports from any other sequence or step are ignored.
        if (ActiveSequenceID != tutorialSequenceElement.SequenceID || CurrentStep != tutorialSequenceElement.Step)
        {
            return;
        }
        Debug.Log("Complete - " + tutorialSequenceElement.Step);
        CurrentStep = tutorialSequenceElement.Step + 1;
        if (!tutorialSequenceElement.Final)
        {
            FindNextItem();
        }
        else
        {
            UnityEngine.Debug.Log("Tutorial completed " + tutorialSequenceElement.SequenceID);
            BrisabexData.Instance.TutorialSequences.Add(ActiveSequenceID);
            ActiveSequenceID = -1;
            StopCurrent();
        }
    }

    public static void FindNextItem()
    {
        // Scans all loaded TutorialSequenceElement objects for the active sequence's current step.
        currentElement = Array.Find(GameObject.FindObjectsOfType<TutorialSequenceElement>(), t => t.SequenceID == ActiveSequenceID && t.Step == currentStep);
        if (currentElement == null)
        {
            // tryCounter is reset only after a successful find; for example, starting from 0,
            // failing calls at counts 0 to 4 schedule retries and the sixth consecutive failure
            // stops the tutorial.
            if (tryCounter < 5)
            {
                CoroutineHandler.Invoke(FindNextItem, 0.3f);
                Debug.Log("Next item not found, trying in 0.3sec");
            }
            else
            {
                Debug.Log("Next item not found, stopping tutorial");
                StopCurrent();
            }
            tryCounter++;
        }
        else
        {
            currentElement.OnChange();
            RefreshGroups(true);
            Debug.Log("Next item found");
            tryCounter = 0;
        }
    }
}
