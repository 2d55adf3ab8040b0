// Engine stand-in: the Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNIHelper).
// There is no Java here: a call reaches the stand-in registered for the object's Java class name
// (AndroidJavaStandIn, through AndroidJavaObject.RegisterStandIn: stand-in API, not the engine's),
// else it does nothing and returns the default.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in API, not the engine's: what answers here for a Java class. Each method returns
    /// false when the stand-in does not know the method or field, so the next stand-in registered
    /// for that class (or the default) answers.
    /// </summary>
    public abstract class AndroidJavaStandIn
    {
        public virtual bool Call(AndroidJavaObject target, string methodName, object[] args, out object result)
        {
            result = null;
            return false;
        }

        public virtual bool CallStatic(string methodName, object[] args, out object result)
        {
            result = null;
            return false;
        }

        public virtual bool GetStatic(string fieldName, out object value)
        {
            value = null;
            return false;
        }
    }

    public class AndroidJavaObject
    {
        static readonly Dictionary<string, List<AndroidJavaStandIn>> standIns = new Dictionary<string, List<AndroidJavaStandIn>>();

        static AndroidJavaObject()
        {
            RegisterStandIn(UnityPlayerStandIn.ClassName, new UnityPlayerStandIn());
        }

        /// <summary>
        /// Stand-in API, not the engine's: calls on objects of the Java class javaClassName reach
        /// standIn, after the stand-ins registered for that class before it.
        /// </summary>
        public static void RegisterStandIn(string javaClassName, AndroidJavaStandIn standIn)
        {
            List<AndroidJavaStandIn> list;
            if (!standIns.TryGetValue(javaClassName, out list))
            {
                list = new List<AndroidJavaStandIn>();
                standIns[javaClassName] = list;
            }
            if (!list.Contains(standIn)) list.Add(standIn);
        }

        readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            object result;
            foreach (AndroidJavaStandIn standIn in StandInsFor(m_ClassName))
                if (standIn.Call(this, methodName, args ?? new object[0], out result)) return;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            object result;
            foreach (AndroidJavaStandIn standIn in StandInsFor(m_ClassName))
                if (standIn.Call(this, methodName, args ?? new object[0], out result)) return Convert<T>(result);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            object result;
            foreach (AndroidJavaStandIn standIn in StandInsFor(m_ClassName))
                if (standIn.CallStatic(methodName, args ?? new object[0], out result)) return;
        }

        public T GetStatic<T>(string fieldName)
        {
            object value;
            foreach (AndroidJavaStandIn standIn in StandInsFor(m_ClassName))
                if (standIn.GetStatic(fieldName, out value)) return Convert<T>(value);
            return default(T);
        }

        static AndroidJavaStandIn[] StandInsFor(string className)
        {
            List<AndroidJavaStandIn> list;
            return standIns.TryGetValue(className, out list) ? list.ToArray() : new AndroidJavaStandIn[0];
        }

        static T Convert<T>(object value)
        {
            return value is T ? (T)value : default(T);
        }

        /// <summary>
        /// com.unity3d.player.UnityPlayer: its static field currentActivity is the one activity of
        /// the player (com.unity3d.player.UnityPlayerActivity), to which a build adds the methods
        /// of its plug-ins.
        /// </summary>
        sealed class UnityPlayerStandIn : AndroidJavaStandIn
        {
            public const string ClassName = "com.unity3d.player.UnityPlayer";
            public const string ActivityClassName = "com.unity3d.player.UnityPlayerActivity";

            readonly AndroidJavaObject currentActivity = new AndroidJavaObject(ActivityClassName);

            public override bool GetStatic(string fieldName, out object value)
            {
                value = fieldName == "currentActivity" ? currentActivity : null;
                return value != null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNIHelper
    {
        /// <summary>Turns on the bridge's debug output on a device; there is no bridge output here.</summary>
        public static bool debug { get; set; }
    }
}
