using UnityEngine;

/// <summary>
/// The charge bar by the knight. Each new value scales its fill along x and shows the bar, which
/// hides itself HideDelay seconds after the last value. The bar's own MeshRenderer is left to the
/// game's show and hide of all the GUI.
/// </summary>
public class StaminaIndicator : RalroRoBehaviour
{
    public Transform Fill;

    public float HideDelay = 1f;

    [SerializeField]
    private float percentage = 1f;

    /// <summary>
    /// Kept within 0..1.
    /// </summary>
    public float Percentage
    {
        get { return percentage; }
        set
        {
            percentage = Mathf.Clamp01(value);
            if (Fill != null)
            {
                Fill.localScale = Fill.localScale.SetX(percentage);
            }

            gameObject.SetActive(true);
            CancelInvoke("Hide");
            Invoke("Hide", HideDelay);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ForceHide()
    {
        CancelInvoke("Hide");
        Hide();
    }
}
