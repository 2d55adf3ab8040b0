/*
 * Defines the serializable content of tutorial entries, each with a title, icon, image type,
 * localized description and flags that disable attack or jump. It also holds the list of entries
 * in a ScriptableObject that is loaded once into a static instance on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class TutorialDescription
{
    public string Title = string.Empty;
    public Sprite Icon;
    public TutorialImageType ImageType;
    public LanguageKey Description;
    public bool DisableAttack = false;
    public bool DisableJump = false;
}

[Serializable]
public class Tutorials : ScriptableObject
{
    public List<TutorialDescription> Elements = new List<TutorialDescription>();

    static Tutorials instance;
    public static Tutorials Instance
    {
        get
        {
            if (!instance)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<Tutorials>();
            }

            return instance;
        }

    }
}
