using UnityEngine;
using System;
using System.Security.Permissions;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Shop {
    [System.Serializable]
    public class BugabooStealTarget {
        public int ID;
        public FieldTypes FieldType;
        public LanguageKey Name;
        public LanguageKey Description;
        public bool Active = false;
        [JsonIgnore]
        public Sprite sprite;
	    public int TimeInSeconds;
	    public LevelDependence Dependence;
        public BugabooStealBag[] Bags = new BugabooStealBag[3];

        [JsonIgnore]
        public Sprite Sprite {
            get {
                if(sprite == null) {
                    sprite = StoreImages.Instance.BugabooTextures.Find(p => p.ID == ID).Sprite;
                }
                return sprite;
            }
        }

        public string TypeFormattedString() {
            return FieldType + "/" + (string)Name;
        }

        /// <summary>
        /// Drops the items the rewards generated for the last search, so a new search rolls its own.
        /// </summary>
        public void Clear() {
            foreach (BugabooStealBag bag in Bags) {
                foreach (BugabooReward reward in bag.AvailableRewards) {
                    reward.Clear();
                }
            }
        }
    }
}
