using System;

namespace RalroRo.Attributes
{
    /// <summary>
    /// Tells RalroRoSingleton&lt;T&gt;.Instance how to get its instance when none is in the scene:
    /// instantiate the prefab from Resources (PrefabName, or the type name when empty), or create a
    /// new object unless DontCreateNew; with DontDestroyOnLoad the instance survives level loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RalroRoSingletonAttribute : Attribute
    {
        public bool LoadFromPrefab;
        public string PrefabName;
        public bool DontDestroyOnLoad;
        public bool DontCreateNew;
    }
}
