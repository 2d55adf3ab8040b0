/*
 * Shows either a localized title or three bag slots, depending on the type of
 * Inventory.CurrentBugabooSearch. Refresh is the only entry point, and nothing here reacts to
 * changes on its own, so it must be called again whenever the search type or the bag level
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    
    public class BugabooBagsGUI : MonoBehaviour
    {
        public Text Title;
        public BugabooBagGUI Bag1;
        public BugabooBagGUI Bag2;
        public BugabooBagGUI Bag3;

        public void Refresh()
        {
            var mode = Inventory.CurrentBugabooSearch;
            // Empty and InSearch differ only in the title key. NotStarted and Finished hide the
            // title and show all three bags.
            switch (mode.Type)
            {
                case BugabooTimerGUI.BugabooSearchType.Empty:                    
                    this.Title.gameObject.SetActive(true);
                    this.Bag1.gameObject.SetActive(false);
                    this.Bag2.gameObject.SetActive(false);
                    this.Bag3.gameObject.SetActive(false);
                    this.Title.text = LanguageManager.Get("shop_ask_bags_select");
                    break;
                case BugabooTimerGUI.BugabooSearchType.InSearch:
                    this.Title.gameObject.SetActive(true);
                    this.Bag1.gameObject.SetActive(false);
                    this.Bag2.gameObject.SetActive(false);
                    this.Bag3.gameObject.SetActive(false);
                    this.Title.text = LanguageManager.Get("shop_ask_bags_insearch");
                    break;
                case BugabooTimerGUI.BugabooSearchType.NotStarted:
                case BugabooTimerGUI.BugabooSearchType.Finished:
                    this.Title.gameObject.SetActive(false);
                    this.Bag1.gameObject.SetActive(true);
                    // Each slot is unlocked once BagLevel reaches its index: with BagLevel 1, Bag1
                    // and Bag2 are unlocked and Bag3 is not. Bags must hold at least three entries
                    // here.
                    Bag1.Set(Inventory.CurrentBugabooSearch.BagLevel >= 0, Inventory.CurrentBugabooSearch.Bags[0], 0);
                    this.Bag2.gameObject.SetActive(true);
                    Bag2.Set(Inventory.CurrentBugabooSearch.BagLevel >= 1, Inventory.CurrentBugabooSearch.Bags[1], 1);
                    this.Bag3.gameObject.SetActive(true);
                    Bag3.Set(Inventory.CurrentBugabooSearch.BagLevel >= 2, Inventory.CurrentBugabooSearch.Bags[2], 2);
                    break;
            }
        }
    }
