/*
 * Turns ScrollRect into a virtualized horizontal list: Container holds one data object per item,
 * and only enough views to cover the visible width are kept, recycled between InUseElements,
 * ordered left to right, and the UsableElements pool. Fill binds a data object to a view whenever
 * one is placed. Callers run Setup, then AddElement per item, then Finish, which sizes the content
 * and hooks onValueChanged so scrolling adds or frees views at the edges. SelectedIndex and
 * SelectedLastIndex tween to an item over 0.2 seconds.
 */
using RalroRo;
using RalroRo.Helpers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class OptimizedHorizontalScrollRect : ScrollRect
    {
        public RectTransform Prefab;

        public int PreloadCount;
        /// <summary>
        /// Null until the first Setup call, which must come before Finish.
        /// </summary>
        List<RectTransform> UsableElements;
        public List<RectTransform> InUseElements = new List<RectTransform>();

        public List<object> Container = new List<object>();

        /// <summary>
        /// Index of the leftmost shown item; CurrentrightItex is one past the rightmost, so the
        /// shown range is [left, right).
        /// </summary>
        public int CurrentleftItem;
        public int CurrentrightItex;
        bool needToRecalc;
        Vector2 RealStartPosition;
        /// <summary>
        /// leftLine is the content's left offset and rigthLine that minus Contentwidth; both grow
        /// more negative as the list scrolls left. Contentwidth holds this scroll rect's own width,
        /// not the content's.
        /// </summary>
        float rigthLine, leftLine, itemwidth, Contentwidth;

        public Action<object, Component> Fill;
        Rect ContentItemSize;

        TweenRunner<ActionTween> tweenRunner = new TweenRunner<ActionTween>() { continuous = false };

        Vector2 TargetPosition;
        Vector2 StartPosition;
        protected override void Awake()
        {
            base.Awake();
            ContentItemSize = content.GetChild(0).GetComponent<RectTransform>().rect;
            StartPosition = content.localPosition;
            RealStartPosition = content.anchoredPosition;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            OnCanvasGroupChanged();
        }

        readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();

        /// <summary>
        /// Disables the whole component when any CanvasGroup from here up is non-interactable,
        /// stopping the walk at a group that ignores its parents.
        /// </summary>
        protected override void OnCanvasGroupChanged()
        {
            var groupAllowInteraction = true;
            for (var t = base.transform; t != null; t = t.parent)
            {
                t.GetComponents<CanvasGroup>(m_CanvasGroupCache);
                var shouldBreak = false;
                for (var i = 0; i < m_CanvasGroupCache.Count; i++)
                {
                    if (!m_CanvasGroupCache[i].interactable)
                    {
                        groupAllowInteraction = false;
                        shouldBreak = true;
                    }
                    if (m_CanvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }
                if (shouldBreak)
                    break;
            }
            enabled = groupAllowInteraction;
        }

        public int SelectedIndex
        {
            set
            {
                // Example: item width 200 and value 3 give RealStartPosition minus 600 on x,
                // putting item 3 at the start.
                value = Mathf.Clamp(value, 0, Container.Count - 1);
                TargetPosition = RealStartPosition - new Vector2(value * ContentItemSize.width, 0);
                StartPosition = content.anchoredPosition;
                StopMovement();
                ActionTween.Start(this, ref tweenRunner, ScrollAction, 0.2f, null, true);
            }
        }

        public int SelectedLastIndex
        {
            set
            {
                value = Mathf.Clamp(value, 0, Container.Count - 1);
                // Aligns the item's right edge with the right edge of the visible width, then
                // clamps between the scroll ends: width 200, visible 500 and value 4 give -1000 +
                // 500 = -500 from the start.
                TargetPosition = RealStartPosition - new Vector2((value + 1) * ContentItemSize.width, 0) + new Vector2(Contentwidth, 0);
                StartPosition = content.anchoredPosition;
                StopMovement();
                TargetPosition.x = Mathf.Min(0, TargetPosition.x);
                TargetPosition.x = Mathf.Max(-content.sizeDelta.x + Contentwidth, TargetPosition.x);
                ActionTween.Start(this, ref tweenRunner, ScrollAction, 0.2f, null, true);
            }
        }
        void ScrollAction(float perc)
        {
            StopMovement();
            content.anchoredPosition = Vector2Extension.Lerp(StartPosition, TargetPosition, perc);
        }

        public void AddElement(object elem)
        {
            Container.Add(elem);
        }
        public void Setup()
        {
            if (UsableElements == null)
            {
                // On the first call the content's first child becomes the template and first
                // pooled view, replacing any Prefab set in the inspector.
                Prefab = content.GetChild(0).GetComponent<RectTransform>();
                UsableElements = new List<RectTransform>();
                UsableElements.Add(Prefab);
            }
            StopMovement();
            Container.Clear();
            // Shown views go back to the front of the pool and stay active until Finish hides the
            // pool.
            UsableElements.InsertRange(0, InUseElements);
            InUseElements.Clear();
        }
        RectTransform GetElement()
        {
            RectTransform elem;
            if (UsableElements.Count > 0)
            {
                elem = UsableElements[0];
                UsableElements.RemoveAt(0);
            }
            else
            {
                elem = Instantiate(Prefab);
                elem.GetComponent<RectTransform>().SetParent(content.transform, false);
            }
            if (!elem.gameObject.activeSelf)
            {
                elem.gameObject.SetActive(true);
            }
            return elem;
        }

        void OnValueChanged(Vector2 arg0)
        {
            CalculateNeeds();
        }

        void CalculateNeeds()
        {
            // Skips work with no data, or when the normalized position lies outside 0..1 by more
            // than ApproximatelyScale accepts around either end.
            if (Container.Count < 1 || (horizontalNormalizedPosition < 0f || horizontalNormalizedPosition > 1f) && !(MathfHelper.ApproximatelyScale(horizontalNormalizedPosition, 0f, 2) || MathfHelper.ApproximatelyScale(horizontalNormalizedPosition, 1f, 2)))
                return;
            leftLine = content.offsetMin.x;
            rigthLine = content.offsetMin.x - Contentwidth;
            // Each check moves one edge by one item: free the leftmost view once wholly left of
            // the visible width, free the rightmost once wholly right, add on the left when a gap
            // opens, add on the right when the next item enters.
            if (leftLine < (CurrentleftItem + 1) * -itemwidth && CurrentleftItem < Container.Count - 1 && InUseElements.Count > 0)
            {
                CurrentleftItem++;
                FreeElemOnleft();
                needToRecalc = true;
            }
            if (rigthLine > (CurrentrightItex - 1) * -itemwidth && CurrentrightItex > 0 && InUseElements.Count > 0)
            {
                CurrentrightItex--;
                FreeElemOnrigth();
                needToRecalc = true;
            }
            if (leftLine > CurrentleftItem * -itemwidth && CurrentleftItem > 0)
            {
                NeedElemOnleft();
                CurrentleftItem--;
                needToRecalc = true;
            }
            if (rigthLine < CurrentrightItex * -itemwidth && CurrentrightItex < Container.Count)
            {
                CurrentrightItex++;
                NeedElemOnrigth();
                needToRecalc = true;
            }
            // Repeats until no edge changes. Example at offset 0 with width 200 and visible 500:
            // rigthLine -500 adds items 0, 1 and 2, then stops since -500 is not below -600.
            if (needToRecalc)
            {
                needToRecalc = false;
                CalculateNeeds();
            }
        }

        public void Finish()
        {
            float contentStart = content.offsetMin.x;
            CurrentleftItem = Mathf.Clamp(Mathf.RoundToInt(contentStart / -itemwidth), 0, Container.Count - 1);
            // Starting both indices equal leaves the shown range empty, so CalculateNeeds fills it
            // from scratch.
            CurrentrightItex = CurrentleftItem;
            Contentwidth = transform.GetComponent<RectTransform>().rect.width;
            itemwidth = Prefab.sizeDelta.x;
            SetContentwidth();
            // RemoveAllListeners drops only listeners added in code, so repeated Finish calls
            // never attach the handler twice.
            onValueChanged.RemoveAllListeners();
            onValueChanged.AddListener(OnValueChanged);
            // Pooled views are hidden here because freeing a view does not deactivate it.
            UsableElements.ForEach(t => t.gameObject.SetActive(false));
            CalculateNeeds();
            velocity = Vector2.zero;
        }
        void SetContentwidth()
        {
            content.offsetMax = content.offsetMax.SetX(content.offsetMin.x + Container.Count * itemwidth);
        }

        void NeedElemOnleft()
        {
            RectTransform elem = GetElement();
            // Runs before CurrentleftItem is decremented, so it fills item left - 1 at x = (left -
            // 1) * width and puts its view first.
            Fill(Container[CurrentleftItem - 1], elem);

            elem.anchoredPosition = elem.anchoredPosition.SetX((CurrentleftItem - 1) * itemwidth);
            InUseElements.Insert(0, elem);
        }
        void FreeElemOnleft()
        {
            RectTransform rt = InUseElements[0];
            InUseElements.RemoveAt(0);
            UsableElements.Add(rt);
        }
        void FreeElemOnrigth()
        {
            RectTransform rt = InUseElements.Last();
            InUseElements.RemoveAt(InUseElements.Count - 1);
            UsableElements.Add(rt);
        }
        void NeedElemOnrigth()
        {
            RectTransform elem = GetElement();
            // Runs after CurrentrightItex is incremented, so the index minus one is the item just
            // entering on the right.
            Fill(Container[CurrentrightItex - 1], elem);

            elem.anchoredPosition = elem.anchoredPosition.SetX((CurrentrightItex - 1) * itemwidth);
            InUseElements.Add(elem);
        }
    }
}
