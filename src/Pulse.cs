/*
 * Scales this object between SizeLow and SizeHigh times its awake-time scale, following |sin(time
 * × Speed)|, and restores the scale on disable.
 */
using UnityEngine;

public class Pulse : RalroRoBehaviour {
    public float SizeLow = 0.95f;
    public float SizeHigh = 1.05f;
    public float Speed = 3;

    internal Vector3 originalSize;
    Vector3 minSize;
    Vector3 maxSize;

    Vector3Ref lerpRef;

    public override void RalroRoAwake() {
        base.RalroRoAwake();
        // Sizes are computed once here, so changing SizeLow or SizeHigh later has no effect.
        originalSize = cachedTransform.localScale;
        minSize = originalSize * SizeLow;
        maxSize = originalSize * SizeHigh;
    }


    public void Update() {
        // |sin| repeats every π/Speed seconds, about 1.05 s at Speed 3.
        cachedTransform.localScale = lerpRef.Lerp(minSize, maxSize, Mathf.Abs(Mathf.Sin(Time.time * Speed)));
    }

    public void OnDisable() {
        cachedTransform.localScale = originalSize;
    }
}
