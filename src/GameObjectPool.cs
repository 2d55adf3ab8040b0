/*
 * Keeps a list of GameObjects, Prefab itself among them, and shows the first Capacity entries
 * while hiding the rest. Clones of Prefab are made only when Capacity grows past the list size and
 * are never destroyed, so shrinking just deactivates them. Awake calls Reset, which drops
 * destroyed entries and then hides everything through OnAwake.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{
    public GameObject Prefab;
    int currentCapacity;
    [HideInInspector]
    public List<GameObject> Container = new List<GameObject>();

    public GameObject this[int index]
    {
        get
        {
            return Container[index];
        }
    }

    public void Awake()
    {
        Reset();
    }

    public void Reset()
    {
        if (!Container.Contains(Prefab))
        {
            Container.Add(Prefab);
        }
        Container.RemoveAll(c => c == null);
        // Matching currentCapacity to the list size makes an assignment of that same size a no-op,
        // so OnAwake's zero is what actually hides the entries.
        currentCapacity = Container.Count;
        OnAwake();
    }

    public virtual void OnAwake()
    {
        Capacity = 0;
    }

    public int Capacity
    {
        get
        {
            return currentCapacity;
        }
        set
        {
            if (value == currentCapacity)
                return;
            // Example: the list holds only Prefab and value is 3, so indices 1 and 2 are cloned
            // under Prefab's parent at its local position; setting 1 later deactivates indices 1
            // and 2 but keeps them in the list.
            for (int i = 0; i < value; i++)
            {
                if (Container.Count == i)
                {
                    GameObject go = Instantiate(Prefab);
                    go.transform.SetParent(Prefab.transform.parent, false);
                    go.transform.localPosition = Prefab.transform.localPosition;
                    Container.Add(go);
                }
                Container[i].gameObject.SetActive(true);
            }

            for (int i = value; i < Container.Count; i++)
            {
                Container[i].SetActive(false);
            }
            currentCapacity = value;
        }
    }
}
