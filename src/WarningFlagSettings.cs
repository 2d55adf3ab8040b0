/*
 * Holds warning-flag sprites, listed per WarningFlags value, in a ScriptableObject. It is loaded
 * on first access, and the settable Instance allows replacing it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class WarningFlagSettings : ScriptableObject
{
    [EnumList(typeof(WarningFlags))]
    public SpriteList WarningFlag;

    static WarningFlagSettings instance;
    public static WarningFlagSettings Instance
    {
        get
        {
            if (!instance)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<WarningFlagSettings>();
            }

            return instance;
        }
        // A value assigned here is returned until it is destroyed or set to null, after which the
        // getter loads again.
        set { instance = value; }
    }
}
