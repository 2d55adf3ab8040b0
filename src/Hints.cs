using System;
using System.Collections.Generic;
using UnityEngine;


//The class was used for a warning system that showed before some parts of the map but later abandoned
//It is still a usefull defensive programming thing since the hints are generic based
[Serializable]
public class HintMessage
{
    public Sprite Icon;
    public LanguageKey Hint;
}

[Serializable]
public class Hints : ScriptableObject
{
    /// <summary>
    /// Loaded or created on first access and then cached.
    /// </summary>
    public List<HintMessage> Elements = new List<HintMessage>();
    public List<HintMessage> Warnings = new List<HintMessage>();

    static Hints instance;
    public static Hints Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<Hints>();
            }
            return instance;
        }
    }

}
