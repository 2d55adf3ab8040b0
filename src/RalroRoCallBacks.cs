using UnityEngine;

/// <summary>
/// On Merge Callback - when an object thinks it changed the serializer calls to merge 
/// files on a defined filed.
/// </summary>
public interface IOnMerge
{
    /// <summary>
    /// Generic per call, so one implementation must handle any element type T.
    /// </summary>
    T[] Merge<T>(T[] a, T[] b);
}

/// <summary>
/// On Create New Callback
/// </summary>
public interface IOnCreateNew
{
    void OnCreateNew();
}

/// <summary>
/// On Invalidate Callback
/// </summary>
public interface IOnInvalidate
{
    void OnInvalidate();
}

/// <summary>
/// On ReBuild Callback
/// </summary>
public interface IOnReBuild
{
    void OnReBuild();
}

/// <summary>
/// On Save Callback
/// </summary>
public interface IOnSave
{
    void OnSave();
}
