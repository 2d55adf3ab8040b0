using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class SkillsSettings : ScriptableObject {
    static SkillsSettings instance;
    public static SkillsSettings Instance {
        get {
            if(instance == null) {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<SkillsSettings>();
            }
            return instance;
        }
        set {
            instance = value;
        }
    }

    public List<Skill> Skills = new List<Skill>();
}
