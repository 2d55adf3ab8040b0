/*
 * Prefab-loaded EventSystem singleton that the canvas singletons create through Init.
 */
using UnityEngine;
using RalroRo.Attributes;

[RalroRoSingleton(DontDestroyOnLoad = false, LoadFromPrefab = true, PrefabName = "EventSystems/EventSystem")]
public class SharedEventSystem : RalroRoSingleton<SharedEventSystem> {
}
