using UnityEngine;

/// <summary>
/// The scene object that the GameCircle plug-in answers to. Amazon builds make sure it exists
/// before they route Social to GameCircle; it lives on across scenes.
/// </summary>
[RalroRo.Attributes.RalroRoSingleton(DontDestroyOnLoad = true)]
public class GameCircleManager : RalroRoSingletonBehaviour
{
}
