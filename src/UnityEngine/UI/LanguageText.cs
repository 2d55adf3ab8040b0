/*
 * Shows the text of a LanguageKey on the required Text component, refreshing it on every enable
 * and whenever Key is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Text))]
    public class LanguageText : UIBehaviour
    {
        Text text;
        [SerializeField]
        LanguageKey key;
        public LanguageKey Key
        {
            set
            {
                // Key must not be assigned before Awake has cached the Text component, since the
                // setter writes to it directly.
                key = value;
                text.text = key.Value;
            }
            get
            {
                return key;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            text = GetComponent<Text>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this.enabled)
                text.text = Key.Value;
        }
    }
}
