/*
 * Vertical ScrollRect that shows a long list of data items with only as many row objects as fit
 * the viewport, recycling rows as they scroll out. Callers run Setup to clear the data and return
 * every row to the pool, add items with AddElement, then call Finish, which sizes the content to
 * Count * row height, hooks onValueChanged and lays out the first visible rows. On each scroll
 * CalculateNeeds compares the viewport's top and bottom edges against the shown range, freeing
 * rows that left and filling rows that entered through the Fill callback. Rows move between
 * InUseElements and the UsableElements pool; GetElement instantiates a copy of Prefab only when
 * the pool is empty.
 */
using System;
using System.Collections.Generic;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class OptimizedVerticalScrollRect : ScrollRect
    {
        public Vector2 sizeDelta
        {
            get
            {
                return content.sizeDelta;
            }
        }
        /// <summary>
        /// Row template; the first Setup replaces it with the content's first child, and Finish
        /// reads its height as the row height.
        /// </summary>
        public RectTransform Prefab;
        public int PreloadCount;
        /// <summary>
        /// Rows currently showing items, ordered top to bottom: index 0 holds CurrentTopItem and
        /// the last entry holds CurrentBottomItem - 1.
        /// </summary>
        public List<RectTransform> InUseElements = new List<RectTransform> ();
        /// <summary>
        /// Pool of idle rows; null until the first Setup, which GetElement and Finish rely on.
        /// </summary>
        List<RectTransform> UsableElements;
        /// <summary>
        /// Data items in display order; item i is placed at y = -i * itemHeight.
        /// </summary>
        public List<object> Container = new List<object> ();
        /// <summary>
        /// Shown range is [CurrentTopItem, CurrentBottomItem): top is the first shown item, bottom
        /// is one past the last, so equal values mean no rows are shown.
        /// </summary>
        public int CurrentBottomItem;
        public int CurrentTopItem;
        /// <summary>
        /// Called with a data item and the row that should display it; it must be assigned before
        /// Finish whenever Container is not empty.
        /// </summary>
        public Action<object, Component > Fill;
        /// <summary>
        /// Viewport top measured down from the content top (content.offsetMax.y); bottomLine adds
        /// the viewport height to it.
        /// </summary>
        float topLine;
        float bottomLine;
        float itemHeight;
        /// <summary>
        /// Height of this ScrollRect's own rect, used as the viewport height.
        /// </summary>
        float ContentHeight;
        /// <summary>
        /// Reused by GetComponents so the parent walk does not allocate a new list per transform.
        /// </summary>
        private readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();
        public void AddElement(object elem)
        {
            Container.Add(elem);
        }
        public void Setup()
        {
            // First call only: adopts the content's first child as Prefab and seeds the pool with
            // it, so the content needs at least one child.
            if (UsableElements == null)
            {
                Prefab = content.GetChild(0).GetComponent<RectTransform>();
                UsableElements = new List<RectTransform>();
                UsableElements.Add(Prefab);
            }
            // Stops inertia, drops the data and returns all shown rows to the pool; those rows
            // stay active until Finish hides the pooled ones.
            StopMovement();
            Container.Clear();
            UsableElements.AddRange(InUseElements);
            InUseElements.Clear();
        }

        /// <summary>
        /// Takes the first pooled row, or instantiates Prefab under the content with
        /// worldPositionStays false so it keeps its local layout, then activates it.
        /// </summary>
        RectTransform GetElement()
        {
            RectTransform Element;
            if (UsableElements.Count > 0)
            {
                Element = UsableElements[0];
                UsableElements.RemoveAt(0);
            }
            else
            {
                Element = (RectTransform)Instantiate(Prefab);
                Element.GetComponent<RectTransform>().SetParent(content.transform, false);
            }
            if (!Element.gameObject.activeSelf)
            {
                Element.gameObject.SetActive(true);
            }
            return Element;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            OnCanvasGroupChanged();
        }


        protected override void OnCanvasGroupChanged()
        {
            // Figure out if parent groups allow interaction
            // If no interaction is alowed... then we should not allow events
            // 1: get all canvas groups in parents
            // 2: if they are all interactable, then we are interactable
            // 3: if not, then become uninteractable and stop receiving events

            bool allow = true;
            Transform t = transform;
            while (t != null)
            {
                t.GetComponents<CanvasGroup>(m_CanvasGroupCache);
                bool shouldBreak = false;
                for (int i = 0; i < m_CanvasGroupCache.Count; i++)
                {
                    // if the parent group does not allow interaction
                    // we need to break
                    if (!m_CanvasGroupCache[i].interactable)
                    {
                        allow = false;
                        shouldBreak = true;
                    }
                    // if this is a 'fresh' group, then break
                    // as we should not consider parent groups
                    if (m_CanvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }
                // The walk stops at the transform holding a non-interactable or ignoreParentGroups
                // group; groups higher up are not checked.
                if (shouldBreak)
                    break;
                t = t.parent;
            }

            enabled = allow;
        }
        /// <summary>
        /// Every scroll position change, including inertia, triggers a recalculation.
        /// </summary>
        void OnValueChanged(Vector2 arg0)
        {
            CalculateNeeds();
        }
        void CalculateNeeds()
        {
            // Skips recalculation while the normalized position is past either end, unless
            // ApproximatelyScale reports it close to 0 or 1.
            if ((verticalNormalizedPosition < 0 || verticalNormalizedPosition > 1) &&
                !(verticalNormalizedPosition.ApproximatelyScale(0, 2) || verticalNormalizedPosition.ApproximatelyScale(1, 2)))
                return;
            topLine = content.offsetMax.y;
            bottomLine = content.offsetMax.y + ContentHeight;

            // Each pass moves each edge of the range by at most one item and recurses until
            // nothing changes. Example: row height 100, viewport 350, offset 0, empty range at 0:
            // passes add items 0 to 3, then 350 > 400 fails and it stops.
            bool reCalculateNeed = false;
            // The last shown item starts at (CurrentBottomItem - 1) * itemHeight; if the viewport
            // bottom is above that, the row is off screen and is released.
            if (bottomLine < (CurrentBottomItem - 1) * itemHeight && CurrentBottomItem > 0 && InUseElements.Count > 0 // came from bottom
            )
            {
                CurrentBottomItem--;
                FreeElemOnBottom();
                reCalculateNeed = true;
            }
            // The first shown item ends at (CurrentTopItem + 1) * itemHeight; a viewport top below
            // that means the row scrolled off the top.
            if (topLine > (CurrentTopItem + 1) * itemHeight && CurrentTopItem < Container.Count - 1 && InUseElements.Count > 0 // come from top
            )
            {
                CurrentTopItem++;
                FreeElemOnTop();
                reCalculateNeed = true;
            }


            // The next item below starts at CurrentBottomItem * itemHeight; once the viewport
            // bottom passes it, the range grows and the new row is filled.
            if (bottomLine > (CurrentBottomItem) * itemHeight && CurrentBottomItem < Container.Count // need at bottom
            )
            {
                CurrentBottomItem++;
                NeedElemOnBottom();
                reCalculateNeed = true;
            }
            // The previous item ends at CurrentTopItem * itemHeight; NeedElemOnTop runs before the
            // decrement because it fills index CurrentTopItem - 1.
            if (topLine < CurrentTopItem * itemHeight && CurrentTopItem > 0 // need at top
            )
            {
                NeedElemOnTop();
                CurrentTopItem--;
                reCalculateNeed = true;
            }


            if (reCalculateNeed)
                CalculateNeeds();
        }
        public void Finish()
        {
            itemHeight = Prefab.sizeDelta.y;
            topLine = content.offsetMax.y;
            // Starts with an empty range one item above the row at the current offset; e.g. offset
            // 420 with height 100 gives RoundToInt(4.2) - 1 = 3, and CalculateNeeds grows and
            // trims from there.
            CurrentBottomItem = Mathf.Clamp(Mathf.RoundToInt(topLine / itemHeight) - 1, 0, Container.Count - 1); // parameter of visible items.
            CurrentTopItem = CurrentBottomItem;

            ContentHeight = transform.GetComponent<RectTransform>().rect.height;
            SetContentHeight();

            // Clearing first keeps repeated Finish calls from registering OnValueChanged more than
            // once; it also drops any other runtime listener on onValueChanged.
            onValueChanged.RemoveAllListeners();
            onValueChanged.AddListener(OnValueChanged);

            // Hides pooled rows left over from the previous list; rows taken later by GetElement
            // are reactivated.
            UsableElements.ForEach((RectTransform t) => t.gameObject.SetActive(false));
            CalculateNeeds();
            StopMovement();
        }

        /// <summary>
        /// Puts the content's bottom edge Count * itemHeight below its top, so the scrollable
        /// height matches the data; e.g. 10 items of 100 give 1000.
        /// </summary>
        void SetContentHeight()
        {
            content.offsetMin = content.offsetMin.SetY(content.offsetMax.y - Container.Count * itemHeight);
        }

        /// <summary>
        /// Fills the row for index CurrentBottomItem - 1, which the caller has already incremented,
        /// and appends it to keep InUseElements in top-to-bottom order.
        /// </summary>
        void NeedElemOnBottom()
        {
            var t = GetElement();

            Fill(Container[CurrentBottomItem - 1], t);
            t.anchoredPosition = t.anchoredPosition.SetY((CurrentBottomItem - 1) * -itemHeight);
            InUseElements.Add(t);
        }
        /// <summary>
        /// Returns the lowest shown row to the pool; the caller has already decremented
        /// CurrentBottomItem.
        /// </summary>
        void FreeElemOnBottom()
        {
            RectTransform removed = InUseElements.Last(null);
            InUseElements.RemoveAt(InUseElements.Count - 1);
            UsableElements.Add(removed);
        }
        /// <summary>
        /// Returns the highest shown row to the pool; the caller has already incremented
        /// CurrentTopItem.
        /// </summary>
        void FreeElemOnTop()
        {
            RectTransform removed = InUseElements[0];
            InUseElements.RemoveAt(0);
            UsableElements.Add(removed);
        }
        /// <summary>
        /// Fills CurrentTopItem - 1 before the caller decrements, and inserts the row at the front
        /// to keep the top-to-bottom order.
        /// </summary>
        void NeedElemOnTop()
        {
            RectTransform t = GetElement();
            Fill(Container[CurrentTopItem - 1], t);
            t.anchoredPosition = t.anchoredPosition.SetY((CurrentTopItem - 1) * -itemHeight);
            InUseElements.Insert(0, t);
        }
    }
}
