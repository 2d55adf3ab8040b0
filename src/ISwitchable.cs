using System;
using UnityEngine;

/// <summary>
/// Object that can be triggered by a switch.
/// </summary>
public interface ISwitchable
{
    void Trigger();
    Vector3 Position { get; }
    bool IsLinked { get; set; }
}
