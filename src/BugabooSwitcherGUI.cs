/*
 * Lists the active steal targets in a horizontal scroll rect, or hides that list behind a notice
 * while a search is running. Refresh rebuilds the rows. The scroll rect then calls ItemCopy to
 * bind each target, together with the remembered selection, to a row.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Shop;

    
    public class BugabooSwitcherGUI : MonoBehaviour
    {
        public OptimizedHorizontalScrollRect SRect;
        public BugabooSwitcherItemGUI Prefab;
        public RectTransform ElementsNode;
        public HerpElement LandRect;
        public Text LandRectActiveText;
        private BugabooStealTarget currentTarget;

        List<BugabooSwitcherItemGUI> items = new List<BugabooSwitcherItemGUI>();

        
        public void Start ()
        {
            this.items.Add(this.Prefab);
        }

        public void Refresh(BugabooStealTarget item, bool typeChanged = true)
        {
            // Returning early leaves currentTarget and the existing rows as they were.
            if (BugabooSearcher.HasActiveSearch)
            {
                LandRect.hide();
                LandRectActiveText.gameObject.SetActive(true);
                return;
            }

            LandRect.show();
            LandRectActiveText.gameObject.SetActive(false);

            currentTarget = item;
            var targets = Store.Instance.BugabooStealTargets.FindAll(t => t.Active);

            SRect.Setup();
            SRect.Fill = this.ItemCopy;

            for (var i = 0; i < targets.Count ; i++)
            {
                this.SRect.AddElement(targets[i]);
            }

            SRect.Finish();


            // This is the last target whose dependence is completed. If none is completed it is
            // null, and IndexOf then gives -1.
            var currentActLand = targets.FindLast(d => d.Dependence.IsCompleted);

            // The scroll jumps to that latest unlocked target only when no target has been chosen.
            if (currentTarget == null)
            {
                SRect.SelectedLastIndex = targets.IndexOf(currentActLand);
            }
        }

        /// <summary>
        /// Passes currentTarget along so the row can highlight the current selection.
        /// </summary>
        public void ItemCopy(object from, Component to)
        {
            var plus = (BugabooStealTarget)from;
            BugabooSwitcherItemGUI switcherItemGUI = to.GetComponent<BugabooSwitcherItemGUI>();
            switcherItemGUI.Setup(plus, currentTarget);
        }
    }
