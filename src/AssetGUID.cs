using System;
using UnityEngine;

/// <summary>
/// Asset GUID - Identifier for files in the Unity Editory project. Is used to load the right files after bundling without having to rely on names
/// </summary>
[Serializable]
public struct AssetGUID
{
    /// <summary>
    /// The GUId
    /// </summary>
    public string GUID;
}
