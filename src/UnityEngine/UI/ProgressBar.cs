/*
 * UI element whose horizontal anchors are both moved to Percentage, placing it at that fraction of
 * its parent's width. Setting Percentage applies the change immediately, e.g. 0.25 puts both x
 * anchors a quarter of the way across.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class ProgressBar : UIBehaviour
    {
        private RectTransform _rectTransform;

        /// <summary>
        /// Serialized but hidden in the inspector; only the Percentage setter moves the anchors,
        /// and the value is not clamped to 0..1.
        /// </summary>
        [HideInInspector][SerializeField] private float percentage = 0f;

        /// <summary>
        /// Looked up once on first use, then cached.
        /// </summary>
        private RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        public float Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                percentage = value;
                OnPercentageChanged();
            }
        }

        void OnPercentageChanged()
        {
            rectTransform.anchorMin = rectTransform.anchorMin.SetX(percentage);
            rectTransform.anchorMax = rectTransform.anchorMax.SetX(percentage);
        }
    }
}
