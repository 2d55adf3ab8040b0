// Engine stand-in: the engine's main loop. Not part of the engine's API: the host and the tests drive
// the game through it (scene builders, frames, quit), as the engine itself would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        class DestroyEntry
        {
            public Object Target;
            public float Due;
        }

        class SceneLoad
        {
            public int Index;
            public AsyncOperation Operation;
        }

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> pendingDestroy = new List<DestroyEntry>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly List<SceneLoad> sceneLoads = new List<SceneLoad>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string[] buildScenes = new string[0];
        static int suspendDepth;

        /// <summary>Seconds of game time one frame lasts (the engine's 60 frames a second).</summary>
        public static float FrameDuration = 1f / 60f;

        /// <summary>When set, each frame also waits out its duration on the wall clock.</summary>
        public static bool RealTime;

        public static bool QuitRequested { get; private set; }
        public static int LoadedLevel { get; private set; } = -1;
        public static string LoadedLevelName { get; private set; } = "";

        internal static List<GameObject> SceneObjects { get { return sceneObjects; } }
        internal static List<ScriptableObject> ScriptableObjects { get { return scriptableObjects; } }

        /// <summary>The scene names in build order; a scene's index is its build index.</summary>
        public static void SetBuildScenes(string[] scenes) { buildScenes = scenes.ToArray(); }

        /// <summary>Names a layer of the project (layers 8 to 31; the engine's own are named already).</summary>
        public static void SetLayerName(int layer, string name) { LayerMask.SetName(layer, name); }

        /// <summary>The builder creates the root objects of the scene when it loads.</summary>
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>Starts the game as the engine does: initialise-on-load methods, then scene 0.</summary>
        public static void Boot(params Assembly[] assemblies)
        {
            Boot(0, assemblies);
        }

        /// <summary>Boots in the scene of that build index, as the editor plays the scene open in it.</summary>
        public static void Boot(int firstScene, params Assembly[] assemblies)
        {
            // Only the BeforeSceneLoad and AfterSceneLoad passes run here, so a method marked with
            // any other load type is never called. Unity calls those other kinds earlier in
            // startup.
            RunInitializeMethods(assemblies, RuntimeInitializeLoadType.BeforeSceneLoad);
            LoadSceneNow(firstScene);
            RunInitializeMethods(assemblies, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializeMethods(Assembly[] assemblies, RuntimeInitializeLoadType when)
        {
            foreach (Assembly assembly in assemblies)
                foreach (Type type in assembly.GetTypes())
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute == null || attribute.loadType != when || method.ContainsGenericParameters) continue;
                        try { method.Invoke(null, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    }
        }

        /// <summary>Runs frames until the count is reached or the game quits; returns the frames run.</summary>
        public static int RunFrames(int count)
        {
            int run = 0;
            while (run < count && !QuitRequested)
            {
                RunFrame();
                run++;
            }
            return run;
        }

        /// <summary>Runs frames until the condition holds; false when it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        public static void RunFrame()
        {
            DateTime started = DateTime.UtcNow;
            Time.BeginFrame(FrameDuration);
            ProcessSceneLoads();
            // As in the engine, what waited on a scene's asynchronous load goes on once the scene is
            // in, before the scene's objects Start.
            ResumeWaiting(c => c.m_Waiting is AsyncOperation && ((AsyncOperation)c.m_Waiting).isDone);
            RunPendingStarts();

            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixedStep();
                SendToBehaviours("FixedUpdate", true);
                PhysicsWorld.Step();
                ResumeWaiting(c => c.m_Waiting is WaitForFixedUpdate);
                Time.EndFixedStep();
            }

            Input.NewFrame();
            SendToBehaviours("Update", true);
            RunInvokes();
            ResumeWaiting(IsReadyInUpdate);
            RunPendingStarts();
            SendToBehaviours("LateUpdate", true);
            Renderer.SendVisibility(sceneObjects.ToArray(), Camera.main);
            GUI.BeginPass();
            // OnGUI runs once per frame here, inside a single pass. Unity calls it several times a
            // frame, at least once for the layout event and once for the repaint event.
            SendToBehaviours("OnGUI", true);
            GUI.EndPass();
            ResumeWaiting(c => c.m_Waiting is WaitForEndOfFrame);
            ProcessDestroys();

            if (RealTime)
            {
                TimeSpan left = TimeSpan.FromSeconds(FrameDuration) - (DateTime.UtcNow - started);
                if (left > TimeSpan.Zero) System.Threading.Thread.Sleep(left);
            }
        }

        internal static void RequestQuit() { QuitRequested = true; }

        /// <summary>
        /// Ends the game as the phone's player does: OnApplicationPause(true), OnApplicationQuit, then
        /// every object is destroyed.
        /// </summary>
        public static void Shutdown()
        {
            QuitRequested = true;
            Pause(true);
            foreach (Component c in ActiveComponents()) Messages.Send(c, "OnApplicationQuit", null, false);
            DestroyAll();
        }

        /// <summary>Sends OnApplicationPause as the engine does when the app goes to the background and back.</summary>
        public static void Pause(bool paused)
        {
            foreach (Component c in ActiveComponents()) Messages.Send(c, "OnApplicationPause", paused, true);
        }

        /// <summary>Destroys everything and clears the loop, time and input, for a fresh start.</summary>
        public static void Reset()
        {
            DestroyAll();
            scriptableObjects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            deferred.Clear();
            sceneLoads.Clear();
            builders.Clear();
            PhysicsWorld.Reset();
            buildScenes = new string[0];
            suspendDepth = 0;
            QuitRequested = false;
            LoadedLevel = -1;
            LoadedLevelName = "";
            Time.Reset();
            Input.Reset();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Resources.ClearCache();
        }

        static void DestroyAll()
        {
            // What a script creates as it is destroyed (a singleton looked up in OnDestroy) goes too.
            while (sceneObjects.Count > 0)
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
                    else if (go.m_Destroyed) sceneObjects.Remove(go);
                }
        }

        // ---- scenes ----

        internal static int SceneIndex(string name) { return Array.IndexOf(buildScenes, name); }

        internal static AsyncOperation QueueSceneLoad(int index, bool async)
        {
            if (index < 0 || index >= buildScenes.Length)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var load = new SceneLoad { Index = index, Operation = async ? new AsyncOperation() : null };
            sceneLoads.Add(load);
            return load.Operation;
        }

        static void ProcessSceneLoads()
        {
            while (sceneLoads.Count > 0)
            {
                SceneLoad load = sceneLoads[0];
                if (load.Operation != null && !load.Operation.allowSceneActivation)
                {
                    load.Operation.m_Progress = 0.9f;
                    return;
                }
                sceneLoads.RemoveAt(0);
                LoadSceneNow(load.Index);
                if (load.Operation != null)
                {
                    load.Operation.m_Progress = 1f;
                    load.Operation.m_IsDone = true;
                }
            }
        }

        static void LoadSceneNow(int index)
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            ProcessDestroys();

            LoadedLevel = index;
            LoadedLevelName = buildScenes[index];
            Action build;
            if (builders.TryGetValue(LoadedLevelName, out build))
            {
                using (Suspend()) build();
            }
            foreach (Component c in ActiveComponents()) Messages.Send(c, "OnLevelWasLoaded", index, true);
        }

        // ---- objects and their messages ----

        internal static void Register(GameObject go) { sceneObjects.Add(go); }

        internal static void AddScriptableObject(ScriptableObject so) { scriptableObjects.Add(so); }

        sealed class SuspendScope : IDisposable
        {
            public void Dispose()
            {
                if (--suspendDepth > 0) return;
                Component[] ready = deferred.ToArray();
                deferred.Clear();
                foreach (Component c in ready) Activate(c);
            }
        }

        /// <summary>Holds Awake and OnEnable back until the scope ends, so a hierarchy is complete first.</summary>
        internal static IDisposable Suspend()
        {
            suspendDepth++;
            return new SuspendScope();
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_IsAsset) return;
            if (suspendDepth > 0) deferred.Add(c);
            else Activate(c);
        }

        static void Activate(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject.m_IsAsset || !c.m_GameObject.activeInHierarchy) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Send(c, "Awake", null, false);
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.isActiveAndEnabled)
            {
                Messages.Send(b, "OnEnable", null, false);
                QueueStart(b);
            }
        }

        static void QueueStart(Behaviour b)
        {
            if (!b.m_StartQueued && b is MonoBehaviour)
            {
                b.m_StartQueued = true;
                pendingStart.Add(b);
            }
        }

        static void RunPendingStarts()
        {
            while (true)
            {
                Behaviour next = pendingStart.FirstOrDefault(b => b.m_Destroyed || b.isActiveAndEnabled);
                if (next == null) return;
                pendingStart.Remove(next);
                if (next.m_Destroyed) continue;
                next.m_Started = true;
                Messages.Send(next, "Start", null, false);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject node in Subtree(go))
            {
                if (node != go && !node.m_ActiveSelf) continue;
                foreach (Component c in node.m_Components.ToArray())
                {
                    if (now)
                    {
                        if (suspendDepth > 0 && !c.m_Awoken) { if (!deferred.Contains(c)) deferred.Add(c); }
                        else Activate(c);
                    }
                    else if (c.m_Awoken)
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null && b.m_Enabled) Messages.Send(b, "OnDisable", null, false);
                        if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
                    }
                }
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.m_Transform.m_Children.ToArray())
            {
                if (!child.gameObject.m_ActiveSelf) continue;
                foreach (GameObject go in Subtree(child.gameObject)) yield return go;
            }
        }

        internal static void EnabledChanged(Behaviour b, bool wasActiveAndEnabled)
        {
            if (b.m_GameObject == null || b.m_GameObject.m_IsAsset || !b.m_Awoken) return;
            bool now = b.isActiveAndEnabled;
            if (now && !wasActiveAndEnabled)
            {
                Messages.Send(b, "OnEnable", null, false);
                QueueStart(b);
            }
            else if (!now && wasActiveAndEnabled)
            {
                Messages.Send(b, "OnDisable", null, false);
            }
        }

        static List<Component> ActiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is Behaviour && ((Behaviour)c).m_Enabled && c.m_Awoken) list.Add(c);
            }
            return list;
        }

        static void SendToBehaviours(string message, bool startedOnly)
        {
            foreach (Component c in ActiveComponents())
            {
                Behaviour b = (Behaviour)c;
                if (b.m_Destroyed || !b.isActiveAndEnabled || (startedOnly && b is MonoBehaviour && !b.m_Started)) continue;
                Messages.Send(b, message, null, false);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (pendingDestroy.Any(d => ReferenceEquals(d.Target, obj))) return;
            pendingDestroy.Add(new DestroyEntry { Target = obj, Due = Time.time + delay });
        }

        static void ProcessDestroys()
        {
            foreach (DestroyEntry entry in pendingDestroy.ToArray())
            {
                if (entry.Due > Time.time && !entry.Target.m_Destroyed) continue;
                pendingDestroy.Remove(entry);
                if (!entry.Target.m_Destroyed) DestroyNow(entry.Target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                Messages.Send(so, "OnDisable", null, false);
                Messages.Send(so, "OnDestroy", null, false);
                scriptableObjects.Remove(so);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Transform) continue;
                DestroyComponent(c);
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            go.m_Transform.m_Destroyed = true;
            go.m_Destroyed = true;
            sceneObjects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Awoken && b.isActiveAndEnabled) Messages.Send(b, "OnDisable", null, false);
            if (c.m_Awoken) Messages.Send(c, "OnDestroy", null, false);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, x => true);
                CancelInvokes(mb, null);
            }
            pendingStart.Remove(b);
            c.m_Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            if (c.m_Owner == null || !c.m_Owner.gameObject.activeInHierarchy)
            {
                Finish(c);
                return;
            }
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object yielded = c.m_Routine.Current;
            c.m_Waiting = yielded;
            WaitForSeconds seconds = yielded as WaitForSeconds;
            if (seconds != null) c.m_WaitUntil = Time.time + seconds.m_Seconds;
            IEnumerator nested = yielded as IEnumerator;
            if (nested != null && !(yielded is CustomYieldInstruction))
                c.m_Waiting = StartCoroutine(c.m_Owner, nested, null);
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            coroutines.Remove(c);
            foreach (Coroutine parent in coroutines.Where(p => p.m_Waiting == c).ToArray()) Step(parent);
        }

        static bool IsReadyInUpdate(Coroutine c)
        {
            object w = c.m_Waiting;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= c.m_WaitUntil;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            Coroutine child = w as Coroutine;
            if (child != null) return child.m_Done;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            AsyncOperation operation = w as AsyncOperation;
            if (operation != null) return operation.isDone;
            return true;
        }

        static void ResumeWaiting(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                bool go;
                try { go = ready(c); }
                catch (Exception e) { Debug.LogException(e); go = true; }
                if (go) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!ReferenceEquals(c.m_Owner, owner)) continue;
                if (!match(c)) continue;
                c.m_Done = true;
                coroutines.Remove(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.Due > Time.time || !invokes.Contains(entry)) continue;
                if (entry.Owner.m_Destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.Repeat > 0f) entry.Due += entry.Repeat;
                else invokes.Remove(entry);
                Messages.Call(entry.Owner, entry.Method, null);
            }
        }
    }
}
