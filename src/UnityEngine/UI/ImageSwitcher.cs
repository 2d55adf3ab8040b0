/*
 * Shows OnSprite or OffSprite on the required Image according to IsOn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageSwitcher : UIBehaviour
    {
        public Sprite OffSprite;
        public Sprite OnSprite;

        Image graphic;

        /// <summary>
        /// Looked up lazily and cached, so setting IsOn needs no earlier initialization.
        /// </summary>
        Image Graphic
        {
            get
            {
                if (!graphic)
                {
                    graphic = GetComponent<Image>();
                }
                return graphic;
            }
        }

        [SerializeField]
        private bool isOn = false;
        public bool IsOn
        {
            get
            {
                return isOn;
            }
            set
            {
                // The sprite changes only through this setter; editing the serialized isOn field
                // alone leaves the image as it was.
                isOn = value;
                Graphic.sprite = isOn ? OnSprite : OffSprite;
            }
        }
    }
}
