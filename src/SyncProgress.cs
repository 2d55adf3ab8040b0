/*
 * Shows sync progress: Label sets the text, and TotalProgress fills the total bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyncProgress : MonoBehaviour
{
    public Text UIProgressBarText;
    public Image UICurrentProgress;
    public ProgressBar UITotalProgress;
    public string Label { set { UIProgressBarText.text = value; } }

    float totalProgress = 0;

    public float TotalProgress
    {
        get { return totalProgress; }
        set
        {
            totalProgress = value;
            UITotalProgress.Percentage = value;
        }
    }
    float currentProgress = 0;
    public float CurrentProgress
    {
        set
        {
            // Each rise in CurrentProgress advances the total by that share of what remains: total
            // 0.5 with current going from 0 to 0.4 becomes 0.5 + 0.4 × 0.5 = 0.7. A decrease
            // leaves the total unchanged.
            var delta = value - currentProgress;
            if (delta > 0)
            {
                TotalProgress += delta*(1 - TotalProgress);
            }
            currentProgress = value;
            UICurrentProgress.fillAmount = currentProgress;
        }
    }


}
