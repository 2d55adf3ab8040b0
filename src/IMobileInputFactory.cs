using UnityEngine;
using System;

public interface IMobileInputFactory
{
    /// <summary>
    /// Custom method triggered when using the Back Button
    /// </summary>
    /// <param name="action">Action.</param>
    void OnBackButtonPressed(System.Action action);
}
