// Engine stand-in: finds and calls a script's message methods (Awake, Update, OnTriggerEnter2D ...)
// by name, public or not, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] methods;
            if (byName.TryGetValue(name, out methods)) return methods;
            var found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    // A base method that an override replaces is skipped, and so is a base method
                    // hidden by a derived one with the same parameter types, so only the most
                    // derived of each is kept.
                    if (found.Any(f => f.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(f, m))) continue;
                    found.Add(m);
                }
            byName[name] = methods = found.ToArray();
            return methods;
        }

        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }

        /// <summary>As the engine: the most derived class that declares a fitting method of the name gives it.</summary>
        static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
        {
            // Find lists the most derived class first, so its group is tried first. Within a
            // group, a one-parameter method that fits the argument wins over a parameterless one.
            foreach (IGrouping<Type, MethodInfo> methods in Find(type, name).GroupBy(m => m.DeclaringType))
            {
                if (hasArg)
                {
                    foreach (MethodInfo m in methods)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                    }
                }
                foreach (MethodInfo m in methods)
                    if (m.GetParameters().Length == 0) return m;
            }
            return null;
        }

        /// <summary>Calls the named message on the target; true when it has one. A coroutine message starts.</summary>
        internal static bool Send(object target, string name, object arg, bool hasArg)
        {
            MethodInfo method = Pick(target.GetType(), name, arg, hasArg);
            if (method == null) return false;
            object result = Invoke(target, method, arg);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour owner = target as MonoBehaviour;
            if (routine != null && owner != null && owner.gameObject.activeInHierarchy) owner.StartCoroutine(routine);
            return true;
        }

        /// <summary>Sends to every script on the object, enabled or not.</summary>
        internal static bool SendToObject(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                received |= Send(c, name, arg, arg != null);
            }
            return received;
        }

        /// <summary>
        /// An animation event: each script of the object with a method of its name gets the event's
        /// parameter of the type that method takes (none, int, float, string, an object or the event).
        /// </summary>
        internal static void SendAnimationEvent(GameObject go, AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo method = Find(c.GetType(), e.functionName).FirstOrDefault(m => m.GetParameters().Length <= 1);
                if (method == null) continue;
                received = true;
                ParameterInfo[] ps = method.GetParameters();
                object arg = ps.Length == 0 ? null : EventParameter(ps[0].ParameterType, e);
                IEnumerator routine = Invoke(c, method, arg) as IEnumerator;
                if (routine != null && go.activeInHierarchy) ((MonoBehaviour)c).StartCoroutine(routine);
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on " + go.name + " has no receiver!");
        }

        static object EventParameter(Type type, AnimationEvent e)
        {
            if (type == typeof(int)) return e.intParameter;
            if (type == typeof(float)) return e.floatParameter;
            if (type == typeof(string)) return e.stringParameter;
            if (type == typeof(AnimationEvent)) return e;
            return e.objectReferenceParameter;
        }

        /// <summary>Calls a method by name and hands back what it returns (Invoke, StartCoroutine(string)).</summary>
        internal static object Call(object target, string name, object arg)
        {
            MethodInfo method = Pick(target.GetType(), name, arg, arg != null);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(target, method, arg);
        }

        static object Invoke(object target, MethodInfo method, object arg)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the message is logged and null is returned, so no
                // coroutine starts and the caller goes on with the other scripts.
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name, false);
                if (t != null) return t;
            }
            // A short name is tried only when no assembly knows the full name. If two types share
            // that short name, the first assembly and type listed wins.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type t = types.FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            return null;
        }
    }
}
