// Engine stand-in: UnityEngine.Events, UnityAction and UnityEvent. Listeners added at run time are
// kept in a list that a copy made by Instantiate does not share (the engine does not serialize them).
// The calls set up in the editor (a prefab's m_PersistentCalls: a target and a method name, and for
// a call of m_Mode 2 the object argument the editor stores in m_Arguments) are serialized: they are
// copied with the event, their target pointing at the copy, and run first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The runtime listener list; Invoke calls a snapshot, so a listener may add or remove others.</summary>
    /// <summary>
    /// A call set up in the editor: the method of that name on the target, or, when the target is a
    /// GameObject, on the first of its components that has one; it takes no argument, or the
    /// event's argument, or (m_Mode 2, the editor's PersistentListenerMode.Object) the object
    /// argument stored in m_Arguments.
    /// </summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        const int ObjectMode = 2;

        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;
        [SerializeField] int m_Mode;
        [SerializeField] ArgumentCache m_Arguments = new ArgumentCache();

        internal void Invoke(object[] args)
        {
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
            if (m_Mode == ObjectMode) args = new[] { m_Arguments.ObjectArgument };
            var go = m_Target as GameObject;
            if (go == null)
            {
                Call(m_Target, args);
                return;
            }
            foreach (Component component in go.GetComponents<Component>())
                if (Call(component, args)) return;
            Debug.LogWarning("No method " + m_MethodName + " on " + go.name);
        }

        bool Call(object target, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            foreach (MethodInfo method in target.GetType().GetMethods(flags))
            {
                if (method.Name != m_MethodName) continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    method.Invoke(target, null);
                    return true;
                }
                if (parameters.Length == 1 && args.Length == 1 && (args[0] == null || parameters[0].ParameterType.IsInstanceOfType(args[0])))
                {
                    method.Invoke(target, args);
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A call's stored argument: the object and the assembly-qualified name of the parameter's type
    /// (e.g. "UnityEngine.Transform, UnityEngine"). The editor stores the component itself; the
    /// stand-in's {"ref": ...} names its object, whose component of that type is passed.
    /// </summary>
    [Serializable]
    internal sealed class ArgumentCache
    {
        [SerializeField] Object m_ObjectArgument;
        [SerializeField] string m_ObjectArgumentAssemblyTypeName;

        internal object ObjectArgument
        {
            get
            {
                Type type = string.IsNullOrEmpty(m_ObjectArgumentAssemblyTypeName) ? null : Type.GetType(m_ObjectArgumentAssemblyTypeName);
                var go = m_ObjectArgument as GameObject;
                if (go != null && type != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return m_ObjectArgument;
            }
        }
    }

    [Serializable]
    internal sealed class PersistentCallGroup
    {
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();

        internal void Invoke(object[] args)
        {
            foreach (PersistentCall call in m_Calls) call.Invoke(args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();
        [NonSerialized] readonly List<Delegate> m_Listeners = new List<Delegate>();

        internal void InvokePersistent(params object[] args) { m_PersistentCalls.Invoke(args); }

        internal void Add(Delegate listener) { m_Listeners.Add(listener); }

        internal void Remove(Delegate listener)
        {
            m_Listeners.RemoveAll(l => l.Equals(listener));
        }

        internal Delegate[] Snapshot() { return m_Listeners.ToArray(); }

        public void RemoveAllListeners() { m_Listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
