using UnityEngine;

public static class ScriptableObjectHelper
{
    /// <summary>
    /// Loads the asset named after the type from Resources (from the given folder there, if any);
    /// where there is none, an empty instance is created.
    /// </summary>
    public static T CreateOrLoadInstance<T>(string folder = null) where T : ScriptableObject
    {
        string path = string.IsNullOrEmpty(folder) ? typeof(T).Name : folder + "/" + typeof(T).Name;
        T instance = Resources.Load<T>(path);
        if (instance == null)
        {
            instance = ScriptableObject.CreateInstance<T>();
        }
        return instance;
    }
}
