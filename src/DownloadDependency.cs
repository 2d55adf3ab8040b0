/*
 * Wraps a Shop.LevelDependence, so Met reports whether that dependence is completed.
 */
using UnityEngine;

[System.Serializable]
public class DownloadDependency
{
    public Shop.LevelDependence dep;

    public bool Met()
    {
        bool result = false;
        PartialMet(ref result);
        return result;
    }

    private void PartialMet(ref bool met)
    {
            met = dep.IsCompleted; 
    }


}
