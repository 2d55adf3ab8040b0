/*
 * Serializable definition of one achievement, whose progress comes from a counter shared by every
 * achievement with the same ID4 in BrisabexData. CheckCompletition records the ID once the counter
 * reaches Value, then shows the GUI notice and plays a voice clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalroRo
{
    [Serializable]
    public class Achievement : AchievementBase
    {
        public bool Disabled;
        public string ID;
        [ID4Attribute(BaseType = typeof(AchievementCategoryType))]
        public int ID4;

        /// <summary>
        /// Target count; with 0, any existing counter that isn't negative completes it.
        /// </summary>
        public int Value;

        [RangeAttribute(0, 100)]
        public int Point = 1;

        public LanguageKey Name;
        public LanguageKey Description;

        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public LanguageKey InCompletedDescription
        {
            get
            {
                // A Description key of "desc" yields "desc_incomplete".
                return new LanguageKey(Description.Key+"_incomplete");
            }
        }

        public Sprite Icon;

        public AchievementPlatformID PlatformID;

        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public float Completition
        {
            get
            {
                // Example: counter 7 with Value 10 gives 0.7; counter 15 is capped to 10 by
                // CompletedCount and gives 1.
                return AchievementTypeCount.ContainsKey(ID4) ? Mathf.Clamp01((float) CompletedCount/Value) : 0;
            }
        }

        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int CompletedCount
        {
            get
            {
                return AchievementTypeCount.ContainsKey(ID4) ? Mathf.Min(AchievementTypeCount[ID4], Value) : 0;
            }
            set
            {
                if (AchievementTypeCount.ContainsKey(ID4))
                {
                    // Clamping writes to the shared counter, so setting 15 with Value 10 stores 10
                    // for every achievement of this category.
                    AchievementTypeCount[ID4] = Mathf.Min(value, Value);
                }
                else
                {
                    AchievementTypeCount.Add(ID4, Mathf.Min(value, Value));
                }
            }
        }

        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public bool Completed
        {
            get
            {
                return CompletedAchievements.Contains(ID);
            }
        }

        public bool CheckCompletition()
        {
            // An ID that is already completed fails the first test, so the notice and sound fire
            // only once per ID.
            if (CompletedAchievements.Contains(ID)==false && AchievementTypeCount.ContainsKey(ID4) && AchievementTypeCount[ID4] >= Value)
            {
                CompletedAchievements.Add(ID);
                OnAchievementCompleted();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Declared again here, so inside Achievement these names resolve to the BrisabexData
        /// collections rather than AchievementBase's properties.
        /// </summary>
        public static Dictionary<int, int> AchievementTypeCount
        {
            get
            {
                return BrisabexData.Instance.AchievementTypeCount;
            }
        }

        public static HashSet<string> CompletedAchievements
        {
            get
            {
                return BrisabexData.Instance.CompletedAchievements;
            }
        }

        void OnAchievementCompleted()
        {
            AchievementsGUI.DisplayText(this);
            AudioManager.Assets_Sounds_VoiceOver_Wizard_PositiveWizardVO_BrisaBex__WizardExclamations25_wav.PlayOverLay(0.3f);
        }
    }
}
