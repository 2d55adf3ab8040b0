/*
 * Keeps a static pool of instantiated prefabs for a tile map, so elements and grounds can be
 * reused instead of created again. Elements are keyed by name. ElementDictionary holds idle
 * instances and InUseElementDictionary holds the ones handed out. InstantiateElement moves an
 * instance from idle to in use, spawning one when the idle list is empty, and MarkReusable or
 * Despawn moves it back. Grounds are keyed by UUID in GroundDictionary and stay in that list while
 * shown. The preload methods fill the pools ahead of time with hidden instances parked at x =
 * -1000 under the assigned map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TileMapPool
{
    /// <summary>
    /// Parent for spawned objects, set by AssignMap. The preload methods and
    /// SpawnObject(TileMapElement, Vector3) read map.transform without a null check while
    /// AssignParent is true, so AssignMap must run before them.
    /// </summary>
    private static TileMap map;

    /// <summary>
    /// Decides whether each new instance is reparented under map; nothing in this class changes it
    /// from true.
    /// </summary>
    private static bool AssignParent = true;

    /// <summary>
    /// Idle instances per element name; InstantiateElement takes from the front of each list.
    /// </summary>
    public static Dictionary<string, List<TileMapElementObject>> ElementDictionary = new Dictionary<string, List<TileMapElementObject>>();

    /// <summary>
    /// Instances currently handed out. Every place that adds a key to ElementDictionary adds the
    /// same key here, and ResetElements and MarkReusable index ElementDictionary with these keys,
    /// so the two must keep matching keys.
    /// </summary>
    public static Dictionary<string, List<TileMapElementObject>> InUseElementDictionary = new Dictionary<string, List<TileMapElementObject>>();

    /// <summary>
    /// Ground instances per ground UUID. Each list holds every instance of that ground, whether it
    /// is shown or hidden.
    /// </summary>
    public static Dictionary<string, List<TileMapGroundObject>> GroundDictionary = new Dictionary<string, List<TileMapGroundObject>>();

    /// <summary>
    /// Resources.Load results by path. A failed load stores null, and that null is returned on
    /// later lookups without another load.
    /// </summary>
    private static Dictionary<string, GameObject> cachedGameObjects = new Dictionary<string, GameObject>();

    public static bool HasMap
    {
        get
        {
            return map != null;
        }
    }

    public static void AssignMap(TileMap assignedmap)
    {
        map = assignedmap;
        // Replacing the dictionaries drops the references to older instances without hiding or
        // destroying them; cachedGameObjects is kept.
        ElementDictionary = new Dictionary<string, List<TileMapElementObject>>();
        GroundDictionary = new Dictionary<string, List<TileMapGroundObject>>();
        InUseElementDictionary = new Dictionary<string, List<TileMapElementObject>>();
    }

    public static GameObject GetGameObject(string gameObjectName)
    {
        if (!cachedGameObjects.ContainsKey(gameObjectName))
        {
            cachedGameObjects.Add(gameObjectName, Resources.Load<GameObject>(gameObjectName));
        }
        return cachedGameObjects[gameObjectName];
    }

    public static void ClearCaches()
    {
        ElementDictionary = new Dictionary<string, List<TileMapElementObject>>();
        GroundDictionary = new Dictionary<string, List<TileMapGroundObject>>();
        InUseElementDictionary = new Dictionary<string, List<TileMapElementObject>>();
    }

    public static void PreloadElement(TileMapElement element, int count)
    {
        // Creates count hidden instances of the element's asset and adds them to the idle list
        // under element.Name.
        GameObject elementGameObject = element.LoadAsset<GameObject>();

        for (int i = 0; i < count; ++i)
        {
            Transform transform = null;
            try
            {
                transform = (ObjectPool.Instantiate(elementGameObject, new Vector3(-1000, 0, 0), element.WorldRotation)).transform;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString() + " " + elementGameObject.name);
                // The first failed instantiation ends the loop; instances created before it stay
                // pooled.
                break;
            }

            if (AssignParent)
            {
                transform.parent = map.transform;
            }
            transform.gameObject.SetActive(false);
            // MarkReusable finds pools by gameObject.name, so the instance name must equal the
            // pool key.
            transform.name = element.Name;

            if (!ElementDictionary.ContainsKey(element.Name))
            {
                ElementDictionary.Add(element.Name, new List<TileMapElementObject>());
                InUseElementDictionary.Add(element.Name, new List<TileMapElementObject>());
            }

            TileMapElementObject item = new TileMapElementObject
            {
                Object = transform.gameObject
            };
            // RalroRo stays null for prefabs without a TileMapPoolBehaviourBase; later code checks
            // for that.
            item.RalroRo = transform.gameObject.GetComponent<TileMapPoolBehaviourBase>();
            item.Script = element;

            if (item.RalroRo != null)
            {
                item.RalroRo.Precache();
            }

            var meshFilters = transform.gameObject.GetComponentsInChildren<MeshFilter>();

            foreach (var mf in meshFilters)
            {
                // Uploads each child mesh to the GPU now, keeping the CPU copy readable, so the
                // upload does not happen on first display.
                mf.sharedMesh.UploadMeshData(false);
            }

            ElementDictionary[element.Name].Add(item);
        }
    }

    /// <summary>
    /// Same preload keyed by the prefab's name. Without a given TileMapElement, each instance gets
    /// a placeholder Script with identity rotation and a new UUID.
    /// </summary>
    public static void PreloadElement(GameObject pref, int count = 1)
    {
        if (!pref)
        {
            return;
        }
        for (int i = 0; i < count; ++i)
        {
            Transform transform = null;
            try
            {
                transform = (ObjectPool.Instantiate(pref, new Vector3(-1000, 0, 0))).transform;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString() + " " + pref.name);
                break;
            }

            if (AssignParent)
            {
                transform.parent = map.transform;
            }
            transform.gameObject.SetActive(false);
            if (!ElementDictionary.ContainsKey(pref.name))
            {
                ElementDictionary.Add(pref.name, new List<TileMapElementObject>());
                InUseElementDictionary.Add(pref.name, new List<TileMapElementObject>());
            }

            TileMapElementObject tileMapObject = new TileMapElementObject
            {
                Object = transform.gameObject
            };
            tileMapObject.RalroRo = transform.gameObject.GetComponent<TileMapPoolBehaviourBase>();

            tileMapObject.Script = new TileMapElement()
            {
                Name = pref.name,
                WorldPosition = new Vector3(-1000, 0, 0),
                WorldRotation = Quaternion.identity,
                UUID = Guid.NewGuid().ToString()
            };

            if (tileMapObject.RalroRo != null)
            {
                tileMapObject.RalroRo.Precache();
            }

            var meshFilters = transform.gameObject.GetComponentsInChildren<MeshFilter>();

            foreach (var mf in meshFilters)
            {
                mf.sharedMesh.UploadMeshData(false);
            }

            ElementDictionary[pref.name].Add(tileMapObject);
        }
    }

    /// <summary>
    /// Adds count hidden ground instances under ground.UUID; InstantiateGround later takes the
    /// first one.
    /// </summary>
    public static void PreloadGrounds(TileMapGround ground, int count)
    {
        for (int i = 0; i < count; ++i)
        {
            TileMapPoolBehaviourBase ralroro = SpawnGround(ground, new Vector3(-1000, 0, 0), ground.WorldRotation);
            // ralroro is dereferenced here, so the later null check never prevents an exception
            // when the prefab lacks the component.
            Transform transform = ralroro.transform;
            if (AssignParent)
            {
                transform.parent = map.transform;
            }
            transform.gameObject.SetActive(false);

            if (!GroundDictionary.ContainsKey(ground.UUID))
            {
                GroundDictionary.Add(ground.UUID, new List<TileMapGroundObject>());
            }

            if (ralroro != null)
            {
                ralroro.Precache();
            }
            GroundDictionary[ground.UUID].Add(new TileMapGroundObject(ground, ralroro, ralroro.gameObject));
        }
    }

    public static TileMapElementObject InstantiateElement(string gameObjectName, Vector3 position, Action<TileMapElementObject> preInstantiate = null)
    {
        return InstantiateElement(gameObjectName, position, Vector3.zero, preInstantiate);
    }

    /// <summary>
    /// Resolves the prefab through the same cache as GetGameObject, then delegates.
    /// </summary>
    public static TileMapElementObject InstantiateElement(string gameObjectName, Vector3 position, Vector3 offset, Action<TileMapElementObject> preInstantiate = null)
    {
        if (!cachedGameObjects.ContainsKey(gameObjectName))
        {
            cachedGameObjects.Add(gameObjectName, Resources.Load<GameObject>(gameObjectName));
        }

        return InstantiateElement(cachedGameObjects[gameObjectName], position, offset, preInstantiate);
    }

    public static TileMapElementObject InstantiateElement(GameObject gameObject, Vector3 position, Action<TileMapElementObject> preInstantiate = null)
    {
        return InstantiateElement(gameObject, position, Vector3.zero, preInstantiate);
    }

    public static TileMapElementObject InstantiateElement(GameObject gameObject, Vector3 position, Vector3 offset, Action<TileMapElementObject> preInstantiate = null)
    {
        // Builds the request Script: identity rotation and a fresh UUID. preInstantiate may change
        // obj.Script before the pool lookup, and those changes carry over because the Script is
        // copied onto the returned instance.
        TileMapElementObject obj = new TileMapElementObject
        {
            Script = new TileMapElement
            {
                Name = gameObject.name,
                WorldPosition = position,
                WorldRotation = Quaternion.identity,
                UUID = Guid.NewGuid().ToString()
            }
        };

        if (preInstantiate != null)
        {
            preInstantiate.Invoke(obj);
        }

        InstantiateElement(ref obj, offset, gameObject);
        return obj;
    }

    /// <summary>
    /// Fulfils the request held in element.Script and replaces element, through ref, with a pooled
    /// or newly spawned instance. For example, WorldPosition (2,0,5) with offset (0,1,0) places the
    /// object at (2,1,5).
    /// </summary>
    public static void InstantiateElement(ref TileMapElementObject element, Vector3 offset, GameObject go = null)
    {
        List<TileMapElementObject> list;
        TileMapElement elementScript = element.Script;
        string name = elementScript.Name;
        Vector3 worldPosition = elementScript.WorldPosition;
        Quaternion worldRotation = elementScript.WorldRotation;
        if (!ElementDictionary.TryGetValue(name, out list))
        {
            list = new List<TileMapElementObject>();
            ElementDictionary.Add(name, list);
            InUseElementDictionary.Add(name, new List<TileMapElementObject>());
        }
        if (list.Count == 0)
        {
            // An empty idle list spawns a new object; go may be null, and SpawnObject then loads
            // the asset from the Script.
            element = SpawnObject(worldPosition, worldRotation, offset, elementScript, go);
        }
        else
        {
            element = list[0];
            element.Object.transform.position = worldPosition + offset;
            element.Object.transform.rotation = worldRotation;
            // The reused entry is taken from the front and removed, so it cannot be handed out
            // twice.
            list.RemoveAt(0);
        }
        // SpawnObject leaves Script unset, and a reused instance still holds its previous Script,
        // so the request is copied on in both cases.
        if (elementScript != null)
        {
            element.Script = elementScript;
        }
        // Objects with a TileMapPoolBehaviourBase are reset; plain objects are activated. Both are
        // tracked as in use until MarkReusable or ResetElements hands them back.
        if (element.RalroRo)
        {
            element.RalroRo.EventPool.Clear();
            ResetElement(element.RalroRo, element.Script);
        }
        else
        {
            element.Object.SetActive(true);
        }
        InUseElementDictionary[name].Add(element);
    }

    /// <summary>
    /// Returns every in-use element to the idle lists and hides all pooled elements. With
    /// hardReset, each pooled ground is hidden; otherwise each is moved back to its Script position
    /// and reset. Grounds remain in GroundDictionary either way.
    /// </summary>
    public static void ResetElements(bool hardReset)
    {
        Dictionary<string, List<TileMapElementObject>>.KeyCollection keys = InUseElementDictionary.Keys;
        foreach (string key in keys)
        {
            // Merging first, then hiding the whole free list, hides every pooled object.
            ElementDictionary[key].AddRange(InUseElementDictionary[key]);
            foreach (TileMapElementObject item2 in ElementDictionary[key])
            {
                item2.Object.SetActive(false);
            }
            // OnFree runs only for the instances that were in use; it must come before the Clear
            // below, which empties that list.
            foreach (TileMapElementObject item3 in InUseElementDictionary[key])
            {
                if (item3.RalroRo != null)
                {
                    item3.RalroRo.OnFree();
                }
            }
            InUseElementDictionary[key].Clear();
        }
        Dictionary<string, List<TileMapGroundObject>>.KeyCollection keys2 = GroundDictionary.Keys;
        foreach (string key2 in keys2)
        {
            foreach (TileMapGroundObject item4 in GroundDictionary[key2])
            {
                if (hardReset)
                {
                    item4.RalroRo.cachedGameObject.SetActive(false);
                    continue;
                }
                item4.RalroRo.cachedTransform.position = item4.Script.WorldPosition;
                item4.RalroRo.RalroRoReset(null, item4.Script);
            }
        }
    }

    /// <summary>
    /// With a pool entry, takes index 0, moves it to vector3, and re-appends it, so the list
    /// rotates. For example, [A,B] returns A and becomes [B,A]. Without an entry, a new instance is
    /// spawned with identity rotation. Either way the ground is reset and shown only when
    /// ground.SpawnedBySomething is SpawnedBy.None.
    /// </summary>
    public static TileMapGroundObject InstantiateGround(TileMapGround ground, Vector3 vector3)
    {
        TileMapGroundObject currentObject;

        if (GroundDictionary.ContainsKey(ground.UUID))
        {
            currentObject = GroundDictionary[ground.UUID][0];
			currentObject.RalroRo.transform.position = vector3;
			GroundDictionary[ground.UUID].RemoveAt(0);
        }
        else
        {
            GroundDictionary.Add(ground.UUID, new List<TileMapGroundObject>());
            TileMapPoolBehaviourBase ralroro = SpawnGround(ground, vector3, Quaternion.identity);
            currentObject = new TileMapGroundObject(ground, ralroro, ralroro.gameObject);
        }

        GroundDictionary[ground.UUID].Add(currentObject);
        currentObject.RalroRo.AssignCachedComponents();
        currentObject.RalroRo.RalroRoReset(null, ground);

        currentObject.RalroRo.cachedGameObject.SetActive(ground.SpawnedBySomething == SpawnedBy.None);

        return currentObject;
    }

    /// <summary>
    /// Instantiates the ground asset, copies the ground data onto its GroundBase with
    /// GroundBase.Clone, and activates it. The prefab must carry both TileMapPoolBehaviourBase and
    /// GroundBase.
    /// </summary>
    private static TileMapPoolBehaviourBase SpawnGround(TileMapGround ground, Vector3 vector3, Quaternion identity)
    {
        TileMapPoolBehaviourBase ralroro = ObjectPool.Instantiate(ground.LoadAsset<GameObject>(), vector3, identity).GetComponent<TileMapPoolBehaviourBase>();
        GroundBase groundbase = ralroro.GetComponent<GroundBase>();
        GroundBase.Clone(ground, groundbase);
        groundbase.Activate();
        return ralroro;
    }



    /// <summary>
    /// Places the object at WorldPosition minus offset. For example, (5,0,0) with offset (1,0,0)
    /// gives (4,0,0). The result is not added to any pool dictionary.
    /// </summary>
    public static TileMapElementObject SpawnObject(TileMapElement element, Vector3 offset)
    {
        GameObject asset = element.LoadAsset<GameObject>();
        GameObject gameObject = ObjectPool.Instantiate(asset, element.WorldPosition - offset, element.WorldRotation);
        if (AssignParent)
        {
            gameObject.transform.parent = map.transform;
        }
        TileMapElementObject result = new TileMapElementObject
        {
            Object = gameObject,
            RalroRo = gameObject.GetComponent<TileMapPoolBehaviourBase>(),
            Script = element
        };
        return result;
    }

    /// <summary>
    /// Adds offset to pos. This overload skips parenting when map is null and leaves Script unset
    /// for the caller to fill.
    /// </summary>
    public static TileMapElementObject SpawnObject(Vector3 pos, Quaternion rot, Vector3 offset, TileMapElement elem, GameObject pref)
    {
        if (pref == null)
        {
            pref = elem.LoadAsset<GameObject>();
        }
        GameObject gameObject = ObjectPool.Instantiate(pref, pos + offset, rot);
        if (AssignParent && map != null)
        {
            gameObject.transform.parent = map.transform;
        }
        TileMapElementObject result = new TileMapElementObject
        {
            Object = gameObject,
            RalroRo = gameObject.GetComponent<TileMapPoolBehaviourBase>()
        };
        return result;
    }

    /// <summary>
    /// Passes the element as the first argument and null for the ground, the reverse of the ground
    /// reset calls.
    /// </summary>
    public static void ResetElement(TileMapPoolBehaviourBase ralroro, TileMapElement tme = null)
    {
        ralroro.RalroRoReset(tme, null);
    }

    /// <summary>
    /// Only in-use element instances with a TileMapPoolBehaviourBase are stopped; idle ones and
    /// grounds are untouched.
    /// </summary>
    public static void ForceStopElements()
    {
        foreach (KeyValuePair<string, List<TileMapElementObject>> item in InUseElementDictionary)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                if (item.Value[i].RalroRo != null)
                {
                    item.Value[i].RalroRo.RalroRoForceStopMovement();
                }
            }
        }
    }

    /// <summary>
    /// The pool is found by the object's name, and the entry is matched by reference. An object
    /// whose name is not a key, or that is not in use, is left alone, so repeated calls cannot add
    /// it to the idle list twice. The object stays active here; Despawn hides it.
    /// </summary>
    public static void MarkReusable(GameObject gameObject)
    {
        string tileMapElementName = string.Empty;
        tileMapElementName = gameObject.name;
        List<TileMapElementObject> list;
        if (!InUseElementDictionary.TryGetValue(tileMapElementName, out list))
        {
            return;
        }
        TileMapElementObject tileMapElementObject = list.Find((TileMapElementObject e) => e.Object == gameObject);
        if (tileMapElementObject != null)
        {
            if (tileMapElementObject.RalroRo != null)
            {
                tileMapElementObject.RalroRo.OnFree();
                tileMapElementObject.RalroRo.EventPool.Clear();
            }
            ElementDictionary[tileMapElementName].Add(tileMapElementObject);
            InUseElementDictionary[tileMapElementName].Remove(tileMapElementObject);
        }
    }

    /// <summary>
    /// Hides the object even when MarkReusable found no pool entry for it.
    /// </summary>
    public static void Despawn(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }
        MarkReusable(gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the Despawn above after waitTime through CoroutineHandler.Invoke, passing invokeName
    /// along.
    /// </summary>
    public static void Despawn(GameObject gameObject, float waitTime, string invokeName = "")
    {
        CoroutineHandler.Invoke(delegate
        {
            Despawn(gameObject);
        }, waitTime, invokeName, false);
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException. When no in-use entry has the UUID, Find returns
    /// null and reading Object throws.
    /// </summary>
    public static GameObject GetActiveGameObject(string name, string uuid)
    {
        return InUseElementDictionary[name].Find((TileMapElementObject p) => p.Script.UUID == uuid).Object;
    }

    /// <summary>
    /// Reads the component from the first instance under the UUID. InstantiateGround rotates that
    /// list, so with several instances the first one can change between calls.
    /// </summary>
    public static T GetGround<T>(string waterUUID) where T : TileMapPoolBehaviourBase
    {
        return GroundDictionary[waterUUID][0].RalroRo.GetComponent<T>();
    }
}
