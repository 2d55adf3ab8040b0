/*
 * One row of the steal-target list. Setup fills the icon, name, duration, highlight and lock from
 * a target. A press opens the target's description, and a click on an unlocked row selects the
 * target through ShopAskGUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Shop;

    
    public class BugabooSwitcherItemGUI : RalroRoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        public Image Icon;
        public Text ButtonText;
        public Text Title;
        public BugabooStealTarget item;

        public GameObject Locked;

        
        public void Setup(BugabooStealTarget item, BugabooStealTarget selected)
        {
            this.item = item;

            this.Icon.sprite = item.Sprite;            
            this.Title.text = item.Name.Value;
            var time = TimeSpan.FromSeconds(item.TimeInSeconds);
            // Days are folded into the hour count, so 93600 seconds (one day and two hours) shows
            // as "26h:00m".
            this.ButtonText.text = string.Format("{0:D2}h:{1:D2}m", time.Hours + time.Days * 24, time.Minutes);

            // This is a reference comparison, so only the very same target instance gets the blue
            // highlight.
            if ((object)selected == (object)item)
            {
                this.GetComponent<Image>().color = Color.blue;
            }
            else
            {
                this.GetComponent<Image>().color = Color.white;
            }

            if (item.Dependence.IsCompleted)
            {
                Locked.SetActive(false);
            }
            else
            {
                Locked.SetActive(true);
            }
        }

        public void OnSearchButton(PointerEventData eventData)
        {
            ShopAskGUI.SelectStealTarget(this.item, eventData);
        }

        /// <summary>
        /// Fires on every press, whether or not the row is locked.
        /// </summary>
        public void OnPointerDown (PointerEventData eventData)
        {
            DescriptionGUIBase<DescriptionGUI>.TryToOpen(eventData, item);        
        }

        public void OnPointerClick (PointerEventData eventData)
        {
            // The Locked object's active state, set in Setup, doubles as the lock flag, so a
            // locked row never selects its target.
            if (!this.Locked.activeSelf)
            {
                this.OnSearchButton(eventData);
            }
        }
    }
