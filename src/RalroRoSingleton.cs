/*
 * Resolves one shared component of type T on first read of Instance, by taking an existing scene
 * object, else loading a prefab from Resources, else creating a new GameObject, as the type's
 * attribute directs. Once resolved, the instance may be kept across scene loads, then gets
 * AssignCachedComponents and OnSingletonInitComplete in that order. The static Disposed flag
 * follows quit, pause, activation and destruction.
 */
using UnityEngine;
using RalroRo.Attributes;

public class RalroRoSingleton<T> : RalroRoSingletonBehaviour where T : RalroRoSingletonBehaviour
{
    #region Static varibales and methods
    
    public bool InactiveOnStart;
    /// <summary>
    /// Being static in a generic class, each closed type T has its own Disposed flag and its own
    /// instance.
    /// </summary>
    public static bool Disposed = false;

    static T instance;
    public static bool Initialized { get { return instance != null; } }
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Only the first RalroRoSingletonAttribute is used; inherited attributes count
                // because the inherit flag is true.
                var ralroRoAttributes = typeof(T).GetCustomAttributes(typeof(RalroRoSingletonAttribute), true);
                RalroRoSingletonAttribute attrib = null;
                
                if (ralroRoAttributes.Length > 0)
                {
                    attrib = (RalroRoSingletonAttribute) ralroRoAttributes[0];
                }
                
                var singletonObjectName = typeof(T).Name;
                T[] instances = FindObjectsOfType<T>();

                if (instances.Length >= 1)
                {
                    // The first found object is kept; every extra one has its whole GameObject
                    // destroyed, not just the component.
                    instance = instances[0];
                    // in case we end up with more than one instance due to editor funkiness
                    for (int i = 1; i < instances.Length; i++)
                    {
                        Destroy(instances[i].gameObject);
                    }
                }
                
                if (instance == null)
                {
                    if (attrib != null && attrib.LoadFromPrefab)
                    {
                        // With an empty PrefabName the type name is used, so a type named Foo
                        // loads the Resources asset "Foo".
                        instance =
                            ((GameObject) Instantiate(Resources.Load(string.IsNullOrEmpty(attrib.PrefabName) ? 
                            singletonObjectName : attrib.PrefabName))).GetComponent<T>();
                    }
                    else if (attrib == null || !attrib.DontCreateNew)
                    {
                        // When the attribute sets DontCreateNew without LoadFromPrefab and none
                        // exists, instance stays null, Instance returns null and Initialized is
                        // false.
                        instance = new GameObject(singletonObjectName, typeof(T)).GetComponent<T>();
                    }
                }
                
                if (attrib != null && attrib.DontDestroyOnLoad && instance != null)
                {
                    DontDestroyOnLoad(instance.gameObject);
                }
                
                if (instance != null)
                {
                    instance.AssignCachedComponents();
                    instance.OnSingletonInitComplete();
                }
            }
            
            return instance;
        }
    }
    
    #endregion

    #region Methods

    public virtual void Start() {
        SetActive(!InactiveOnStart);
    }

    public virtual void OnApplicationQuit()
    {
        Disposed = true;
    }

    public virtual void OnApplicationPause(bool paused)
    {
        Disposed = paused;
    }

    public void SetActive(bool active)
    {
        // Goes through Instance, so it toggles the singleton's object, creating it first if
        // needed.
        Instance.cachedGameObject.SetActive(active);
        Disposed = !active;
    }

    public virtual void OnDestroy()
    {
        // Clearing the static reference makes the next Instance read search or create again.
        instance = null;
        Disposed = true;
    }

    // call to force singleton instance creation
    public static void Init()
    {
        instance = Instance;
    }

    [ContextMenu("Init")]
    public void InitEditor()
    {
        instance = Instance;
    }

    #endregion
}
