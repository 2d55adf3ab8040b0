using System.Collections;

/// <summary>
/// Loading screen.
/// </summary>
public interface ILoadingGUI
{
    void LoadSceneInternal();
    /// <summary>
    /// Returns an IEnumerator, so it can run as a coroutine.
    /// </summary>
    IEnumerator InitializeInternal();
}

/// <summary>
/// Handler that gives access to the loading screen.
/// </summary>
public interface ILoadingGUIHandler
{
    ILoadingGUI GetInstance { get; }
    IEnumerator Initialize();
    void LoadScene();
}
