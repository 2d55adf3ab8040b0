/*
 * On Awake, takes the local-to-lossy scale ratio and corrects it for camera aspect. The branch is
 * chosen by that ratio's own x/y, not by the screen. The result is clamped to length 1, then
 * divided component-wise by scale.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class ExtendedGUITexture : MonoBehaviour
{
    public GUITexture GuiTexture
    {
        get
        {
            return GetComponent<GUITexture>();
        }
    }

	
    public Vector2 scale = Vector2.one;


    public void Awake()
    {
        Vector3 anchorScale = transform.localScale.Div(transform.lossyScale);

        if ((anchorScale.x / anchorScale.y) > 1)
        {
            transform.localScale = Vector3.ClampMagnitude(anchorScale.DivX(Camera.main.aspect), 1).Div(scale);
		}else
        {
            transform.localScale = Vector3.ClampMagnitude(anchorScale.MulY(Camera.main.aspect), 1).Div(scale);
        }
    }


}
