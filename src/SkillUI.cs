/*
 * UI item that briefly enlarges itself: IconPop starts a coroutine that grows the RectTransform's
 * scale from 1 to 1.2 and back in steps of 0.05 per frame (about 20 frames each way), then resets
 * it to exactly 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SkillUI : MonoBehaviour
{

    public Text Text;
    public Image Image;

    public void IconPop()
    {
        StartCoroutine(PopIcon());
    }

    IEnumerator PopIcon()
    {
        float scale = 0f;
        RectTransform Icon = transform as RectTransform;
        Vector3 targetSize = Vector3.one * 1.2f;
        while (scale < 1f)
        {
            scale += 0.05f;
            Icon.localScale = Vector3.Lerp(Vector3.one, targetSize, scale);
            yield return null;
        }
        scale = 1f;
        while (scale > 0f)
        {
            scale -= 0.05f;
            Icon.localScale = Vector3.Lerp(Vector3.one, targetSize, scale);
            yield return null;
        }
        Icon.localScale = Vector3.one;
    }
}
