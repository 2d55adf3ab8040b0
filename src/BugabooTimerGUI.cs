/*
 * Shows the countdown, speed-up price and tick sound for the current bugaboo search, or a
 * localized prompt when no search is running. Refresh picks the layout from the search type.
 * Update redraws the time, fill and price every frame while a search runs. BugabooSearcher's
 * OnSearchFinished event triggers a refresh, a notification and a sound, and that subscription
 * lasts from OnEnable until OnDisable or OnHide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Shop;

    
    public class BugabooTimerGUI : MonoBehaviour
    {
        public Image             Timer;
        public Image             TimerBackground;
        public Image             Icon;
        public Text              Empty;
        public Text              Time;
        public Button            SpeedUp;
        public Text              SpeedUpPrice;
        public AudioSourceComp   TickSound;
        /// <summary>
        /// Search states, also read by BugabooBagsGUI through Inventory.CurrentBugabooSearch.Type.
        /// </summary>
        public enum BugabooSearchType
        {
            Empty,
            InSearch,
            Finished,
            NotStarted
        }



        public void OnEnable()
        {
            // Removing the handler first keeps a repeated enable from adding it twice.
            BugabooSearcher.OnSearchFinished -= this.OnSearchFinished;
            BugabooSearcher.OnSearchFinished += this.OnSearchFinished;
        }

        public void OnDisable()
        {
            BugabooSearcher.OnSearchFinished -= this.OnSearchFinished;

            if (TickSound != null)
            {
                TickSound.Stop();
            }
        }

        public void OnHide()
        {
            // Same cleanup as OnDisable, but callable without disabling the object.
            BugabooSearcher.OnSearchFinished -= this.OnSearchFinished;

            if (TickSound != null)
            {
                TickSound.Stop();
            }
        }

        public void Refresh()
        {            
            switch (Inventory.CurrentBugabooSearch.Type)
            {
                case BugabooSearchType.Empty:
                    Empty.enabled = true;                    
                    Empty.text = LanguageManager.Get("shop_ask_bugaboo_select_field");
                    SetActiveContent(false);
                    break;
                case BugabooSearchType.NotStarted:
                    SetActiveContent(false);                    
                    Empty.enabled = true;
                    Empty.text = LanguageManager.Get("shop_ask_bugaboo_select_bag");
                    break;
                case BugabooSearchType.Finished:
                    SetActiveContent(false);
                    Empty.text = LanguageManager.Get("shop_ask_bugaboo_claim");
                    Empty.enabled = true;
                    break;
                case BugabooSearchType.InSearch:
                    // Only the running state shows the timer content, and showing it also starts
                    // the tick sound.
                    Empty.enabled = false;
                    SpeedUpPrice.text = Inventory.CurrentBugabooSearch.SpeedUpPrice.TagFormattedPrice;
                    SetActiveContent(true);
                    break;
            }


        }
        public void SetActiveContent(bool active)
        {
            TimerBackground.enabled = active;
            Timer.enabled = active;
            SpeedUp.gameObject.SetActive(active);
            SpeedUpPrice.gameObject.SetActive(active);
            SpeedUpPrice.enabled = active;
            Time.enabled = active;
            Icon.enabled = active;

            // Any playing tick is stopped on every call, so switching states never leaves two tick
            // sounds running.
            if (TickSound != null)
            {
                TickSound.Stop();
            }

            if (active)
            {
                // The returned source is kept so that the next call, OnDisable or OnHide can stop
                // it.
                TickSound = AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerAlert_02_wav.Play();
                TickSound.volume = 0.3f;
            }
        }
        public void Update()
        {
            if (Inventory.CurrentBugabooSearch.Type == BugabooSearchType.InSearch)
            {
                // FinishTime is read as DateTime ticks and compared against UtcNow. Days are
                // folded into hours, so 1 day 3 h 4 min 5 s shows as 27:04:05.
                var ts = new DateTime(Inventory.CurrentBugabooSearch.FinishTime) - DateTime.UtcNow;

                this.Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);
                this.Timer.fillAmount = Inventory.CurrentBugabooSearch.normalizedTimeLeft;
                // The price is rewritten every frame here, not only in Refresh.
                this.SpeedUpPrice.text = Inventory.CurrentBugabooSearch.SpeedUpPrice.TagFormattedPrice;
            }
        }

        void OnSearchFinished (BugabooStealAction action)
        {
            this.Refresh();
            ShopNotificationGUI.DisplayText(LanguageManager.Get("notification_item_bugaboosteal_finished"));
            ShopAskGUI.OnSearchFinished();            
            AudioManager.Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerOut_wav.Play();
        }        
    }
