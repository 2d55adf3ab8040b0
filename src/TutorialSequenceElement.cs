/*
 * Marks one step of a tutorial sequence on a UI object: while its sequence and step are the
 * manager's active ones, it points the finger hint at itself and completes on a click or the
 * Return key. A step-0 element starts its sequence from Start, and the manager then calls OnChange
 * on whichever element matches the current step. OnChange gives the element its own interactable
 * CanvasGroup that ignores parent groups, so it stays clickable while the manager makes the
 * tracked canvases non-interactive, and Complete removes that group again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialSequenceElement : UIBehaviour
{
    public int SequenceID;
    public int Step;
    public bool Completed;
    public Vector2 Offset;
    private Selectable ClickHandler;
    public LanguageKey Text;
    public TransformValue followTransform;
    public bool Final;

    protected override void Start()
    {
        base.Start();
        if (Step == 0)
        {
            // StartSequence does nothing when the sequence is already active or cannot show, so
            // several step-0 elements cause no repeat start.
            TutorialSequenceManager.StartSequence(SequenceID);
        }
    }

    public void OnChange()
    {
        if (SequenceID == TutorialSequenceManager.ActiveSequenceID && Step == TutorialSequenceManager.CurrentStep)
        {
            UnityEngine.Debug.Log("Active SequenceFound - " + Step);
            // Cleared so Complete can run again for this step.
            Completed = false;
            Debug.Log(GetComponentInParent<Canvas>().worldCamera.name, GetComponentInParent<Canvas>().worldCamera.gameObject);
            var cam = GetComponentInParent<Canvas>().worldCamera;
            Vector2 vector2;
            // The hint targets followTransform when it has a cached transform and this object
            // otherwise, in both cases adjusted by Offset, and is converted to viewport
            // coordinates of the parent canvas's camera.
            if (followTransform.cachedTransform != null)
            {
                vector2 = cam.WorldToViewportPoint(followTransform.cachedTransform.position.Add(Offset));
            }
            else
            {
                vector2 = cam.WorldToViewportPoint(transform.position.Add(Offset));
            }
            FingerHintGUI.Point(vector2, Text);
            if (!GetComponent<CanvasGroup>())
            {
                var cg = gameObject.AddComponent<CanvasGroup>();
                cg.interactable = true;
                cg.ignoreParentGroups = true;
            }
        }
        // Click wiring runs whether or not this step is active, so clicks on an inactive step also
        // reach Complete; the manager advances only when the sequence and step match.
        ClickHandler = GetComponent<Selectable>();
        if (ClickHandler)
        {
            if (ClickHandler is Button)
            {
                ((Button) ClickHandler).onClick.RemoveListener(Complete);
                ((Button) ClickHandler).onClick.AddListener(Complete);
            }
            else if (ClickHandler is ShopBaseElementGUI)
            {
                (ClickHandler as ShopBaseElementGUI).OnDoubleClick.RemoveListener(Complete);
                (ClickHandler as ShopBaseElementGUI).OnDoubleClick.AddListener(Complete);
            }
            else if (ClickHandler is BuyToggleItem)
            {
                (ClickHandler as BuyToggleItem).click.RemoveListener(Complete);
                (ClickHandler as BuyToggleItem).click.AddListener(Complete);
            }
            else if (ClickHandler is EquipSwitcherItemGUI)
            {
                (ClickHandler as EquipSwitcherItemGUI).click.RemoveListener(Complete);
                (ClickHandler as EquipSwitcherItemGUI).click.AddListener(Complete);
            }
        }
    }

    private void LateUpdate()
    {
        // Recomputed every frame so the hint follows a moving target.
        if (SequenceID == TutorialSequenceManager.ActiveSequenceID && Step == TutorialSequenceManager.CurrentStep)
        {
            var cam = GetComponentInParent<Canvas>().worldCamera;
            Vector2 vector2;
            if (followTransform.cachedTransform != null)
            {
                vector2 = cam.WorldToViewportPoint(followTransform.cachedTransform.position.Add(Offset));
            }
            else
            {
                vector2 = cam.WorldToViewportPoint(transform.position.Add(Offset));
            }
            FingerHintGUI.Move(vector2);
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Complete();
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (followTransform.cachedTransform != null)
        {
            Gizmos.DrawSphere(followTransform.cachedTransform.position.Add(Offset), 0.2f);
        }
        else
        {
            Gizmos.DrawSphere(transform.position.Add(Offset), 0.2f);
        }
    }

    public void Complete()
    {
        // The Completed flag makes repeated clicks during one activation report to the manager
        // only once.
        if (Completed)
        {
            return;
        }
        Completed = true;
        FingerHintGUI.Complete();
        TutorialSequenceManager.Completed(this);
        if (GetComponent<CanvasGroup>())
        {
            Destroy(GetComponent<CanvasGroup>());
        }
    }
}
