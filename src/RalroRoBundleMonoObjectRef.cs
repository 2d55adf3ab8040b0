using System;
using UnityEngine;

/// <summary>
/// A reference from a scene object to a bundled asset. The asset may also be referenced directly,
/// and then it is used without going through the bundle.
/// </summary>
[Serializable]
public class RalroRoBundleMonoObjectRef : RalroRoBundleObject
{
    public UnityEngine.Object Reference;

    public new T LoadAsset<T>() where T : UnityEngine.Object
    {
        T direct = Reference as T;
        if (direct != null)
        {
            return direct;
        }
        return base.LoadAsset<T>();
    }
}
