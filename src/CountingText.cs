using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number on the Text of its object, with PostFix after it. Value shows a number at once;
/// TargetValue makes the shown number count to it over CountDuration seconds of real time, so it
/// also counts while the game is paused.
/// </summary>
[RequireComponent(typeof(Text))]
public class CountingText : MonoBehaviour
{
    public float CountDuration = 1f;

    [SerializeField]
    private string postFix = string.Empty;

    private float shownValue;
    private int targetValue;
    private float speed;
    private Text text;

    private Text Text
    {
        get { return text ?? (text = GetComponent<Text>()); }
    }

    public string PostFix
    {
        get { return postFix; }
        set
        {
            postFix = value;
            Refresh();
        }
    }

    public int Value
    {
        get { return Mathf.RoundToInt(shownValue); }
        set
        {
            shownValue = value;
            targetValue = value;
            Refresh();
        }
    }

    public int TargetValue
    {
        get { return targetValue; }
        set
        {
            targetValue = value;
            // The whole way takes CountDuration, at one per second at least.
            speed = Mathf.Max(1f, Mathf.Abs(targetValue - shownValue)) / CountDuration;
        }
    }

    public void Update()
    {
        if (shownValue != targetValue)
        {
            shownValue = Mathf.MoveTowards(shownValue, targetValue, speed * Time.unscaledDeltaTime);
            Refresh();
        }
    }

    private void Refresh()
    {
        Text.text = Mathf.RoundToInt(shownValue).ToCoinFormattedString() + postFix;
    }
}
