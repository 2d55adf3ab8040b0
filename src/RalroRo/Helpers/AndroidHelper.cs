/*
 * Gives lazy singleton access to the current Android activity through Unity's Java bridge. The
 * private constructor fetches UnityPlayer's static currentActivity once and turns on
 * AndroidJNIHelper debugging. The two JavaCall overloads log the method name and its arguments,
 * then invoke the method on that activity. One returns nothing and the other returns a T.
 */
using System.Linq;
using UnityEngine;

namespace RalroRo.Helpers
{
    public class AndroidHelper
    {
        /// <summary>
        /// Assigned to AndroidJNIHelper.debug when the singleton is constructed.
        /// </summary>
        public const bool DebugMode = true;

        private static AndroidHelper instance;

        private readonly AndroidJavaClass jc;
        private readonly AndroidJavaObject jo;

        private AndroidHelper()
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJNIHelper.debug = DebugMode;
        }

        /// <summary>
        /// Created on first access and kept for the process. The creation is not locked.
        /// </summary>
        public static AndroidHelper Instance
        {
            get
            {
                return instance ?? (instance = new AndroidHelper());
            }
        }

        public static AndroidJavaObject Activity
        {
            get
            {
                return Instance.jo;
            }
        }

        /// <summary>
        /// Arguments are logged as their ToString values joined with ", ". For example, (3, "a")
        /// logs "Params: 3, a". A null or empty args array makes the Java call without arguments.
        /// </summary>
        public static void JavaCall(string functionName, params object[] args)
        {
            var debugCallSTring = string.Empty;

            if (args != null && args.Length > 0)
            {
                debugCallSTring = args.Aggregate(debugCallSTring,
                                                 (current, obj) =>
                                                 current +
                                                 (current.Length == 0
                                                    ? obj.ToString()
                                                    : ", " + obj.ToString()));
            }

            Debug.Log("Calling Function: " + functionName +
                (args == null || args.Length == 0
                    ? string.Empty
                    : ", Params: " + debugCallSTring));

            if (args == null || args.Length == 0)
            {
                Instance.jo.Call(functionName);
            }
            else
            {
                Instance.jo.Call(functionName, args);
            }
        }

        /// <summary>
        /// Same logging and argument handling as JavaCall, but returns the Java method's result
        /// converted to T.
        /// </summary>
        public static T JavaCall<T>(string functionName, params object[] args)
        {
            var debugCallSTring = string.Empty;

            if (args != null && args.Length > 0)
            {
                debugCallSTring = args.Aggregate(debugCallSTring,
                                                 (current, obj) =>
                                                 current +
                                                 (current.Length == 0
                                                    ? obj.ToString()
                                                    : ", " + obj.ToString()));
            }

            Debug.Log("Calling Function: " + functionName +
                (args == null || args.Length == 0
                    ? string.Empty
                    : ", Params: " + debugCallSTring));

            if (args == null || args.Length == 0)
            {
                return Instance.jo.Call<T>(functionName);
            }

            return Instance.jo.Call<T>(functionName, args);
        }
    }
}
