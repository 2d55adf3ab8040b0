/*
 * Fills each listed HorizontalLayoutGroup with as many Prefab clones as the matching
 * ElementsInRows entry, so Groups needs at least that many entries.
 */
using UnityEngine;
using System.Collections.Generic;
using RalroRo;
using UnityEngine.UI;

public class MultiHorizontalLayoutGroup : MonoBehaviour
{
    public GameObject Prefab;
    public List<HorizontalLayoutGroup> Groups;
    public List<int> ElementsInRows;

    void Awake()
    {
        int counter = 0;
        for (int i = 0, iL = ElementsInRows.Count; i < iL; i++)
        {
            for (int j = 0; j < ElementsInRows[i]; j++)
            {
                var go = Instantiate(Prefab);
                RectTransform rectT = go.GetComponent<RectTransform>();
                rectT.SetParent(Groups[i].transform, false);
                // The hook runs before activation; counter numbers elements across all rows, so
                // with rows of 3 and 2 the second row's first element gets 3.
                OnNewElement(go, i, j, counter);
                go.SetActive(true);
                counter++;
            }
        }
    }

    protected virtual void OnNewElement(GameObject go, int row, int col, int counter)
    {

    }
}
