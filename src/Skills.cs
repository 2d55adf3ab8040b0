using System;
using System.Collections.Generic;
using UnityEngine;

//skill and its three level
[Serializable]
public class Skill
{
    public string Name;
    public LanguageKey Description;
    public List<string> Deactivates = new List<string>();
    public List<SkillProperty> Properties = new List<SkillProperty>();
}

//a way to carry around the skills in the code
[Serializable]
public class SkillInfo
{
    public string SkillName;
    public int SkillLevel;

    public Skill Skill
    {
        // Looked up by name on each access. Returns null if no skill matches.
        get { return SkillsSettings.Instance.Skills.Find(sk => sk.Name == SkillName); }
    }

    public SkillProperty SkillProperty
    {
        get
        {
            // SkillLevel is used directly as the list index, so the levels count from 0.
            return Skill.Properties[SkillLevel];
        }
    }
}
