/*
 * On Awake, scales the transform to the local-to-lossy ratio times size. It then corrects for
 * screen shape: on a wide camera (aspect above 1) x is divided by the aspect, otherwise y is
 * multiplied by it.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class ExtendedGUIText : MonoBehaviour
{
    public float size;
    public bool KeepSizeInAnyResolution = true;

    public GUIText GuiText
    {
        get
        {
            return GetComponent<GUIText>();
        }
    }
        public void Awake()
        {
            transform.localScale = transform.localScale.Div(transform.lossyScale) * size;

            if (Camera.main.aspect > 1)
            {
                transform.localScale = transform.localScale.DivX(Camera.main.aspect);

            }else
            {
                transform.localScale = transform.localScale.MulY(Camera.main.aspect);
            }

        }
}
