using System;
using UnityEngine;

/// <summary>
/// Interface to catch physics collisions (OnTriggerEnter2D)
/// Ground objects will activate their interaction system based on these callbacks.
/// </summary>
public interface ICallback
{
    /// <summary>
    /// Callback Action
    /// </summary>
    void Callback();
    /// <summary>
    /// Callback with the collision parameter backed (if needed)
    /// </summary>
    /// <param name="col">Col.</param>
    void Callback(Collision2D col);
}
