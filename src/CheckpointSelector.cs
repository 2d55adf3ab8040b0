/*
 * Collects the map's spawn points, the player spawn first and then every Checkpoint element in map
 * order. It also exposes a lazily built, process-wide list of rentable equipment names.
 */
using System.Collections.Generic;
using RalroRo.Helpers;
using UnityEngine;

public class CheckpointSelector : MonoBehaviour
{
    private const float Padding = 5f;
    private const float Width = 120f;

    private List<Vector3> SpawnPoints = new List<Vector3>();
    private static string[] availableEquipments;
    private static int equipmentId = 0;

    private void Start()
    {
        SpawnPoints.Clear();
        SpawnPoints.Add(GameControl.CurrentMap.playerSpawnPoint);
        foreach (var tileMapElement in GameControl.CurrentMap.Elements.FindAll(p => p.Type == ElemType.Checkpoint))
        {
            SpawnPoints.Add(tileMapElement.WorldPosition);
        }
    }

    public static string[] AvailableEquipments
    {
        get
        {
            // Built on first read and cached in a static field, so later changes to the shop's
            // rentable flags are not reflected; only level 0 of each item is checked.
            if (availableEquipments == null)
            {
                var equipments2 = Shop.Store.Equipments.FindAll(p => p.GetLevel(0).Rentable.Active);
                availableEquipments = new string[equipments2.Count];
                for (int i = 0, len = availableEquipments.Length; i < len; i++)
                {
                    availableEquipments[i] = equipments2[i].Name;
                }
            }
            return availableEquipments;
        }
    }

    public void OnGUI()
    {
    }
}
