using System.Collections.Generic;
using RalroRo.Extensions;
using UnityEngine;

/// <summary>
/// Static registry of pools keyed by GameObject name. The name is the only link between an instance
/// and its pool, so every Instantiate overload copies the source name onto the clone instead of
/// keeping Unity's "(Clone)" suffix.
/// </summary>
public static class ObjectPool
{
    /// <summary>
    /// Prefabs loaded from Resources, keyed by path. A missing resource is stored as null too, so
    /// each path is loaded only once.
    /// </summary>
    private static Dictionary<string, GameObject> cachedGameObjects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Per name, instances a later Spawn may take from the front. Spawn with despawnesSelf false
    /// also adds the live instance here.
    /// </summary>
    private static Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Per name, live instances that Despawn can move back into pooledObjects. A name always gets a
    /// key in both dictionaries at the same time.
    /// </summary>
    private static Dictionary<string, List<GameObject>> spawnedObjects = new Dictionary<string, List<GameObject>>();

    public static GameObject GetGameObject(string gameObjectName)
    {
        if (!cachedGameObjects.ContainsKey(gameObjectName))
        {
            cachedGameObjects.Add(gameObjectName, Resources.Load<GameObject>(gameObjectName));
        }

        return cachedGameObjects[gameObjectName];
    }
    public static GameObject Instantiate(string gameObjectName)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(GetGameObject(gameObjectName));
        // Keep the prefab name so later name lookups in Spawn and Despawn find this instance's
        // pool.
        go.name = gameObjectName;
        return go;
    }

    public static GameObject Instantiate(GameObject gameObject)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(gameObject);
        go.name = gameObject.name;
        return go;
    }

    public static T Instantiate<T>(string gameObjectName, Vector3 position) where T : Component
    {
        return Instantiate(gameObjectName, position, Quaternion.identity).GetComponent<T>();
    }

    public static GameObject Instantiate(string gameObjectName, Vector3 position)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(GetGameObject(gameObjectName), position, Quaternion.identity);
        go.name = gameObjectName;
        return go;
    }

    public static T Instantiate<T>(string gameObjectName, Vector3 position, Quaternion rotation) where T : Component
    {
        return Instantiate(gameObjectName, position, rotation).GetComponent<T>();
    }

    public static GameObject Instantiate(string gameObjectName, Vector3 position, Quaternion rotation)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(GetGameObject(gameObjectName), position, rotation);
        go.name = gameObjectName;
        return go;
    }

    public static T Instantiate<T>(GameObject gameObject, Vector3 position) where T : Component
    {
        return Instantiate(gameObject, position, Quaternion.identity).GetComponent<T>();
    }
    public static GameObject Instantiate(GameObject gameObject, Vector3 position)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, Quaternion.identity);
        go.name = gameObject.name;
        return go;
    }

    public static T Instantiate<T>(GameObject gameObject, Vector3 position, Quaternion rotation) where T : Component
    {
        return Instantiate(gameObject, position, rotation).GetComponent<T>();
    }

    public static GameObject Instantiate(GameObject gameObject, Vector3 position, Quaternion rotation)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(gameObject, position, rotation);
        go.name = gameObject.name;
        return go;
    }

    public static void Precache(string gameObjectName, int amount)
    {
        Precache(GetGameObject(gameObjectName), amount);
    }

    /// <summary>
    /// Creates amount inactive instances parked at x = -1000, ready for Spawn. An amount of zero or
    /// less creates nothing and no pool entry.
    /// </summary>
    public static void Precache(GameObject gameObject, int amount)
    {
        var gameObjectName = gameObject.name;

        // Create the objects
        for (var i = 0; i < amount; i++)
        {
            // Create the instance
            var go = Instantiate(gameObject, new Vector3(-1000, 0, 0));
            go.SetActive(false);

            // Check if we need to add a new pool
            if (!pooledObjects.ContainsKey(gameObjectName))
            {
                // Both lists are created together, so Spawn and Despawn can index either
                // dictionary by name without a check.
                pooledObjects.Add(gameObjectName, new List<GameObject>());
                spawnedObjects.Add(gameObjectName, new List<GameObject>());
            }

            pooledObjects[gameObjectName].Add(go);
        }
    }

    public static T Spawn<T>(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf) where T : Component
    {
        return Spawn(GetGameObject(gameObjectName), parent, position, rotation, despawnesSelf).GetComponent<T>();
    }

    public static GameObject Spawn(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf)
    {
        return Spawn(GetGameObject(gameObjectName), parent, position, rotation, despawnesSelf);
    }

    public static T Spawn<T>(GameObject gameObject, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf) where T : Component
    {
        return Spawn(gameObject, parent, position, rotation, despawnesSelf).GetComponent<T>();
    }

    /// <summary>
    /// The pool key is gameObject.name, so a scene instance passed here shares a pool only if its
    /// name equals the prefab's.
    /// </summary>
    public static GameObject Spawn(GameObject gameObject, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf)
    {
        var gameObjectName = gameObject.name;
        List<GameObject> gameObjectPool;
        GameObject newGameObject = null;

        // Check if in pool
        if (pooledObjects.TryGetValue(gameObjectName, out gameObjectPool))
        {
            // Try to get the next game object from the pool
            // We have to skip null references, because objects might be destroyed via Object.Destroy
            if (gameObjectPool.Count > 0)
            {
                // Destroyed entries compare equal to null under Unity's ==, so they are discarded
                // until a live one turns up or the list is empty.
                while (newGameObject == null && gameObjectPool.Count > 0)
                {
                    newGameObject = gameObjectPool[0];
                    gameObjectPool.RemoveAt(0);
                }

                // Enable the game object properly
                if (newGameObject != null)
                {
                    newGameObject.SetActive(true);
                }
            }

            // Create one
            if (newGameObject == null)
            {
                // Nothing live was pooled, so a new instance is made, then placed below like a
                // reused one.
                newGameObject = Instantiate(gameObject);
            }

            // Setup the transform
            var tr = newGameObject.transform;
            tr.parent = parent;
            tr.position = position;
            // Position and rotation are both set in world space.
            tr.rotation = rotation;

            // Add the object to de right spawned/pooled list
            if (despawnesSelf)
            {
                // Only instances listed here can later be returned by Despawn.
                spawnedObjects[gameObjectName].Add(newGameObject);
            }
            else
            {
                // Listed as pooled straight away, so Despawn never finds it in spawnedObjects and
                // leaves it alone.
                pooledObjects[gameObjectName].Add(newGameObject);
            }
        }
        else
        {
            // Create a pool
            pooledObjects.Add(gameObjectName, new List<GameObject>());
            spawnedObjects.Add(gameObjectName, new List<GameObject>());

            // Create a new object
            newGameObject = Instantiate(gameObject, position, rotation);
            newGameObject.transform.parent = parent;

            // Add the object to the spawned list
            if (despawnesSelf)
            {
                spawnedObjects[gameObjectName].Add(newGameObject);
            }
            else
            {
                // Add the object to the pooled list
                pooledObjects[gameObjectName].Add(newGameObject);
            }
        }

        // Check if the object has a reset method
        if (newGameObject != null)
        {
            // Reset runs on every spawn, new or reused, after parent and transform are set.
            var poolEventsComponent = newGameObject.GetComponent(typeof(IPoolEvents)) as IPoolEvents;
            if (poolEventsComponent != null)
            {
                poolEventsComponent.Reset();
            }
        }

        // Return the game object
        return newGameObject;
    }

    public static T SpawnUI<T>(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf) where T : Component
    {
        return SpawnUI(GetGameObject(gameObjectName), parent, position, rotation, despawnesSelf).GetComponent<T>();
    }

    public static GameObject SpawnUI(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf)
    {
        return SpawnUI(GetGameObject(gameObjectName), parent, position, rotation, despawnesSelf);
    }

    /// <summary>
    /// Same flow as Spawn, but the parent is set through SetParent with world position kept. A
    /// reused instance must carry a RectTransform.
    /// </summary>
    public static GameObject SpawnUI(GameObject gameObject, Transform parent, Vector3 position, Quaternion rotation, bool despawnesSelf)
    {
        var gameObjectName = gameObject.name;
        List<GameObject> gameObjectPool;
        GameObject newGameObject = null;

        // Check if in pool
        if (pooledObjects.TryGetValue(gameObjectName, out gameObjectPool))
        {
            // Try to get the next game object from the pool
            // We have to skip null references, because objects might be destroyed via Object.Destroy
            if (gameObjectPool.Count > 0)
            {
                while (newGameObject == null && gameObjectPool.Count > 0)
                {
                    newGameObject = gameObjectPool[0];
                    gameObjectPool.RemoveAt(0);
                }

                // Enable the game object properly
                if (newGameObject != null)
                {
                    newGameObject.SetActive(true);
                }
            }

            // Create one
            if (newGameObject == null)
            {
                newGameObject = Instantiate(gameObject);
            }

            // Setup the transform
            var tr = newGameObject.GetComponent<RectTransform>();
            // worldPositionStays true keeps the world placement, and the world position is then
            // overwritten on the next line.
            tr.SetParent(parent, true);
            tr.position = position;
            tr.rotation = rotation;

            // Add the object to de right spawned/pooled list
            if (despawnesSelf)
            {
                spawnedObjects[gameObjectName].Add(newGameObject);
            }
            else
            {
                pooledObjects[gameObjectName].Add(newGameObject);
            }
        }
        else
        {
            // Create a pool
            pooledObjects.Add(gameObjectName, new List<GameObject>());
            spawnedObjects.Add(gameObjectName, new List<GameObject>());

            // Create a new object
            newGameObject = Instantiate(gameObject, position, rotation);
            newGameObject.transform.SetParent(parent, true);

            // Add the object to the spawned list
            if (despawnesSelf)
            {
                spawnedObjects[gameObjectName].Add(newGameObject);
            }
            else
            {
                // Add the object to the pooled list
                pooledObjects[gameObjectName].Add(newGameObject);
            }
        }

        // Check if the object has a reset method
        if (newGameObject != null)
        {
            var poolEventsComponent = newGameObject.GetComponent(typeof(IPoolEvents)) as IPoolEvents;
            if (poolEventsComponent != null)
            {
                poolEventsComponent.Reset();
            }
        }

        // Return the game object
        return newGameObject;
    }

    #region Despawning

    /// <summary>
    /// A delay of zero or less despawns at once. Otherwise the despawn is queued with
    /// CoroutineHandler under an empty id.
    /// </summary>
    public static void Despawn(GameObject gameObject, float delay)
    {
        if (delay <= 0.0f)
        {
            Despawn(gameObject);
        }
        else
        {
            CoroutineHandler.Invoke(() => Despawn(gameObject), delay, string.Empty, false);
        }
    }

    /// <summary>
    /// Only objects found in spawnedObjects under their own name are returned. Null objects,
    /// unknown names and unlisted objects are ignored.
    /// </summary>
    public static void Despawn(GameObject gameObject)
    {
        // check for null
        if (gameObject == null)
        {
            return;
        }

        var gameObjectName = gameObject.name;
        List<GameObject> gameObjectPool;

        // Check if the pool for this game objects exists, if not just return
        if (!spawnedObjects.TryGetValue(gameObjectName, out gameObjectPool))
        {
            return;
        }

        // Get the index of the spawned game object
        var index = gameObjectPool.FindIndex(p => p == gameObject);
        GameObject spawnedGameObject = null;

        // check if the game object is indeed spawned
        if (index > -1)
        {
            // Get the object
            spawnedGameObject = gameObjectPool[index];

            // Remove it from the spawned pool and add it to the pooled pool
            spawnedObjects[gameObjectName].RemoveAt(index);
            // Appended at the end, while Spawn takes index 0, so pooled instances are reused
            // oldest first.
            pooledObjects[gameObjectName].Add(spawnedGameObject);

            // Disable it
            spawnedGameObject.SetActive(false);

            // Check if the object needs to do something when despawning
            var poolEventsComponent = spawnedGameObject.GetComponent(typeof(IPoolEvents)) as IPoolEvents;
            if (poolEventsComponent != null)
            {
                // Free runs after the object is already inactive and listed as pooled.
                poolEventsComponent.Free();
            }
        }

        // Do some memory hacks
        spawnedGameObject = null;
        gameObjectName = null;
        gameObjectPool = null;
    }

    #endregion
}
