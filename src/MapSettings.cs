/*
 * Named gameplay presets stored in a ScriptableObject asset. ApplySettings finds one by name and
 * pushes its movement speed, attack values, restart flag and camera mode into the player and
 * camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapSetting
{
    public string Name;

    public bool RestartAfterDeath;

    public float AttackForce;

    public float AttackForceLoss;

    public float AttackRepeatTime;

    public float CameraBaseDistance;

    public float CameraBlendTime;

    public float CameraYOffset;

    public int CameraMode;

    public float MovementSpeed;
}
[Serializable]
public class MapSettings : ScriptableObject
{
    public List<MapSetting> Settings = new List<MapSetting>();

    private static MapSettings instance = null;

    /// <summary>
    /// The asset is created or loaded once through the helper and cached statically.
    /// </summary>
    public static MapSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<MapSettings>();
            }
            return instance;
        }
    }

    public static void ApplySettings(string name)
    {
        // The name must match an entry, because Find returns null when none does.
        MapSetting ms = Instance.Settings.Find((MapSetting p) => p.Name == name);
        Player.SetMovementSpeed(ms.MovementSpeed);
        Player.Instance.attackController.AttackForce = ms.AttackForce;
        Player.Instance.attackController.AttackForceLoss = ms.AttackForceLoss;
        Player.Instance.attackController.RepeatTime = ms.AttackRepeatTime;
        Player.Instance.restartMap = ms.RestartAfterDeath;
        // The stored int is cast directly to the camera mode enum.
        MainCamera.CameraMode = (MainCamera.CameraModeEnum)ms.CameraMode;
    }
}
