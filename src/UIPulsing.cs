using UnityEngine;

/// <summary>
/// Draws the eye to a UI element by pulsing its scale while the component is enabled: the scale
/// swings between its resting size and (1 + Amount) times it, Frequency times a second on
/// unscaled time, so it also pulses in a paused shop. Disabling it puts the resting scale back.
/// </summary>
public class UIPulsing : MonoBehaviour
{
    public float Amount = 0.15f;
    public float Frequency = 1f;

    private Vector3 restScale;
    private bool hasRestScale;
    private float time;

    public void OnEnable()
    {
        if (!hasRestScale)
        {
            restScale = transform.localScale;
            hasRestScale = true;
        }
        time = 0;
    }

    public void Update()
    {
        time += Time.unscaledDeltaTime;
        // 0 at rest, 1 at the widest, back to 0 after 1/Frequency seconds.
        float wave = (1f - Mathf.Cos(time * Frequency * 2f * Mathf.PI)) * 0.5f;
        transform.localScale = restScale * (1f + Amount * wave);
    }

    public void OnDisable()
    {
        if (hasRestScale)
        {
            transform.localScale = restScale;
        }
    }
}
