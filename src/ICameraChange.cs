using System;

/// <summary>
/// Interface that will execute on camera scroll
/// </summary>
public interface ICameraChange
{
    /// <summary>
    /// A subscriber stays referenced until it unsubscribes.
    /// </summary>
    event Action OnStartChanging;
    event Action OnStopChanging;
}
