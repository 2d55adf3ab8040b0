/*
 * Drives a row of ImageSwitcher images as an on/off counter, cloning Prefab when more images are
 * needed. Awake collects only the active ImageSwitchers under the prefab's parent and then hides
 * them all.
 */
using RalroRo;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ImageGroup : RalroRoBehaviour
{
    public ImageSwitcher Prefab;
    List<ImageSwitcher> Container = new List<ImageSwitcher>();

    public void Awake()
    {
        Container.Add(Prefab.transform.parent.GetComponentsInChildren<ImageSwitcher>());
        Capacity = 0;
    }

    public int Capacity
    {
        // There is no early return, so every assignment resets each shown image to off, even when
        // the count is unchanged.
        set
        {
            for (int i = 0; i < value; i++)
            {
                if (Container.Count == i)
                {
                    ImageSwitcher isc = ((GameObject)Instantiate(Prefab.gameObject)).GetComponent<ImageSwitcher>();
                    isc.transform.position = Prefab.transform.position;
                    isc.transform.SetParent(Prefab.transform.parent, false);
                    Container.Add(isc);
                }
                Container[i].gameObject.SetActive(true);
                Container[i].IsOn = false;
            }

            for (int i = value; i < Container.Count; i++)
            {
                Container[i].gameObject.SetActive(false);
            }
        }
    }

    public int Count
    {
        // Lights indices 0 through value, so value 2 turns on three images, growing Capacity to
        // value + 1 first when needed; if the list is already large enough, images above value
        // keep their previous state.
        set
        {
            if (value >= Container.Count)
            {
                Capacity = value + 1;
            }
            for (int i = 0; i < value + 1; i++)
            {
                Container[i].IsOn = true;
            }
        }
    }
}
