using System;
using UnityEngine;

/// <summary>
/// A transform reference held as a field value: transform is the one picked in the inspector and
/// cachedTransform the one read at run time. A default value holds neither, so readers check
/// cachedTransform for null and fall back to their own transform.
/// </summary>
[Serializable]
public struct TransformValue
{
    public Transform transform;
    public Transform cachedTransform;

    public TransformValue(Transform transform, Transform cachedTransform)
    {
        this.transform = transform;
        this.cachedTransform = cachedTransform;
    }
}
