/*
 * Group that exposes its most recently awakened instance through the static Instance property, set
 * after the base OnAwake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillGroup : HorizontalPrefabGroupBase<SkillUI>
{

    static SkillGroup instance;
    public static SkillGroup Instance {
        get {
            return instance;
        }
    }
    public override void OnAwake ()
    {
        base.OnAwake ();
        instance = this;
    }
}
