/*
 * Tracks components of type T found under or cloned into the prefab's parent. Awake starts from
 * every T under that parent, inactive ones included, then OnAwake hides them all. Setting Capacity
 * activates the first value entries and clones Prefab to fill any gap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HorizontalPrefabGroupBase<T> : MonoBehaviour where T : Component
{
    public GameObject Prefab;
    List<T> Container = new List<T>();
    int currentCapacity;

    public T this[int index]
    {
        get
        {
            return Container[index];
        }
    }

    public void Awake()
    {
        Container.Add(Prefab.transform.parent.GetComponentsInChildren<T>(true));
        currentCapacity = Container.Count;
        OnAwake();
    }
    public virtual void OnAwake()
    {
        Capacity = 0;
    }

    public int Capacity
    {
        set
        {
            if (value == currentCapacity)
                return;
            for (int i = 0; i < value; i++)
            {
                if (Container.Count == i)
                {
                    T isc = ((GameObject)Instantiate(Prefab)).GetComponent<T>();
                    // SetParent with worldPositionStays false keeps the local position assigned
                    // just before, so clones land at the prefab's local position.
                    isc.transform.localPosition = Prefab.transform.localPosition;
                    isc.transform.SetParent(Prefab.transform.parent, false);
                    Container.Add(isc);
                }
                Container[i].gameObject.SetActive(true);
            }

            for (int i = value; i < Container.Count; i++)
            {
                Container[i].gameObject.SetActive(false);
            }
            currentCapacity = value;
        }
    }
}
