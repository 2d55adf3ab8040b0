// Engine stand-in: UnityEngine.UI.Selectable, the base of the interactive controls: it tracks the
// pointer (down, inside) and the interactable flag and moves between its selection states.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [System.NonSerialized] bool m_GroupsAllowInteraction = true;
        [System.NonSerialized] SelectionState m_CurrentSelectionState;
        [System.NonSerialized] readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();

        bool isPointerInside { get; set; }
        bool isPointerDown { get; set; }

        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                OnSetProperty();
            }
        }

        /// <summary>Interactable, and no canvas group above forbids it.</summary>
        public virtual bool IsInteractable() { return m_GroupsAllowInteraction && m_Interactable; }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnCanvasGroupChanged()
        {
            bool groupAllowInteraction = true;
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.GetComponents(m_CanvasGroupCache);
                bool shouldBreak = false;
                foreach (CanvasGroup group in m_CanvasGroupCache)
                {
                    if (!group.interactable)
                    {
                        groupAllowInteraction = false;
                        shouldBreak = true;
                    }
                    if (group.ignoreParentGroups) shouldBreak = true;
                }
                if (shouldBreak) break;
            }
            if (groupAllowInteraction != m_GroupsAllowInteraction)
            {
                m_GroupsAllowInteraction = groupAllowInteraction;
                OnSetProperty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            OnCanvasGroupChanged();
            InternalEvaluateAndTransitionToSelectionState(true);
        }

        protected override void OnDisable()
        {
            InstantClearState();
            base.OnDisable();
        }

        void OnSetProperty() { InternalEvaluateAndTransitionToSelectionState(false); }

        void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            m_CurrentSelectionState = SelectionState.Normal;
            DoStateTransition(SelectionState.Normal, true);
        }

        /// <summary>Shows the state; the engine tints or swaps the target graphic, here a subclass may act on it.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        bool IsPressed()
        {
            return IsActive() && isPointerInside && isPointerDown;
        }

        void UpdateSelectionState()
        {
            if (!IsInteractable()) m_CurrentSelectionState = SelectionState.Disabled;
            else if (IsPressed()) m_CurrentSelectionState = SelectionState.Pressed;
            else if (isPointerInside) m_CurrentSelectionState = SelectionState.Highlighted;
            else m_CurrentSelectionState = SelectionState.Normal;
        }

        void InternalEvaluateAndTransitionToSelectionState(bool instant)
        {
            if (!IsActive()) return;
            UpdateSelectionState();
            DoStateTransition(m_CurrentSelectionState, instant);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = true;
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            InternalEvaluateAndTransitionToSelectionState(false);
        }
    }
}
