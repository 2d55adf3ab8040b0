// Engine stand-in: UnityEngine.ScriptableObject, a data object outside any scene.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)SerializedFields.Create(type);
            SerializedFields.FillDefaults(so, 0);
            Initialize(so);
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            // The class is looked up first by full name, then by short name, across every loaded
            // assembly.
            Type type = Messages.FindType(className);
            return type == null ? null : CreateInstance(type);
        }

        internal static void Initialize(ScriptableObject so)
        {
            PlayerLoop.AddScriptableObject(so);
            Messages.Send(so, "Awake", null, false);
            Messages.Send(so, "OnEnable", null, false);
        }

    }
}
