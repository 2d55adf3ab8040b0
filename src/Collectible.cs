/*
 * Base for level collectibles identified by CollectibleType. It decides spawn eligibility from the
 * level's completed rewards and spawns a detector effect when the equipment reveals that type. On
 * trigger contact it reports the collection, updates level stats through Interact, plays the
 * type's feedback and despawns itself and its effect.
 */
using UnityEngine;

public class Collectible : TileMapPoolBehaviourBase
{
    /// <summary>
    /// Detector effect object. It is null unless the equipment flag for this type was set at reset.
    /// </summary>
    protected GameObject Ray;
    public CollectibleType ID;

    /// <summary>
    /// Spawns only while the matching reward is incomplete. A bugaboo always spawns in tutorial
    /// levels, and other types always spawn.
    /// </summary>
    public override bool isEligibleToSpawn(TileMapElement element)
    {
        switch (ID)
        {
            case CollectibleType.Chest:
                return !GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Chest);
            case CollectibleType.Bugaboo:
                return GameControl.CurrentMap.IsTutorialLevel || !GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Bugaboo);
            case CollectibleType.Special1:
                return !GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Collectible1);
            case CollectibleType.Special2:
                return !GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Collectible2);
            case CollectibleType.Special3:
                return !GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Collectible3);
            default:
                return true;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        // The collection is reported and stats are set before despawning; the per-type GUI and
        // sound follow.
        GameControl.Collected(ID, MainCamera.Instance.GetComponent<Camera>().WorldToScreenPoint(transform.position));
        Interact();
		TileMapPool.Despawn(cachedGameObject);
        switch (ID)
        {
            // The Bugaboo subclass overrides this method with an empty body and collects through
            // OnHit instead.
            case CollectibleType.Bugaboo:
                break;
            case CollectibleType.Chest:
                if (Ray != null)
                {
                    DistanceGUI.Instance.Chest.gameObject.SetActive(false);
                }
                AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_TreasureChest_wav.Play();
                break;
            case CollectibleType.Special1:
            case CollectibleType.Special2:
            case CollectibleType.Special3:
                if (Ray != null)
                {
                    // The index is the enum's numeric value minus 2, so Special1 to Special3 must
                    // map onto consecutive DistanceGUI.Collectibles slots. The pickup sound plays
                    // only when a detector effect exists.
                    DistanceGUI.Collectibles[(int)ID - 2].gameObject.SetActive(false);
                    AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play();
                }
                break;
        }
        FireworksExplosion.Pop(true);
        if (Ray != null)
			TileMapPool.Despawn(Ray);
    }

    public override void Interact()
    {
        base.Interact();
        switch (ID)
        {
            // In tutorial levels the bugaboo is not ignored, so it can appear and be found again.
            case CollectibleType.Bugaboo:
                GameControl.CurrentLevelStat.BugabooFound = true;
                if (!GameControl.CurrentMap.IsTutorialLevel)
                {
                    Ignore();
                }
                break;
            case CollectibleType.Chest:
                Ignore();
                GameControl.CurrentLevelStat.ChestFound = true;
                break;
            case CollectibleType.Special1:
                // MapSpecific slots 0, 1 and 2 correspond to Special1, Special2 and Special3.
                GameControl.CurrentLevelStat.MapSpecific[0] = true;
                Ignore();
                break;
            case CollectibleType.Special2:
                GameControl.CurrentLevelStat.MapSpecific[1] = true;
                Ignore();
                break;
            case CollectibleType.Special3:
                GameControl.CurrentLevelStat.MapSpecific[2] = true;
                Ignore();
                break;
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        // The detector effect spawns at CenterPoint, with a different effect for each equipment
        // flag.
        switch (ID)
        {
            case CollectibleType.Bugaboo:
                if (Equipment.CanSeeBugaboo)
                    Ray = TileMapPool.InstantiateElement("Detector_Effect", CenterPoint).Object;
                break;
            case CollectibleType.Chest:
                if (Equipment.CanSeeChest)
                    Ray = TileMapPool.InstantiateElement("Eagle_Eye_Effect", CenterPoint).Object;
                break;
            case CollectibleType.Special1:
            case CollectibleType.Special2:
            case CollectibleType.Special3:
                if (Equipment.CanSeeCollectibles)
                    Ray = TileMapPool.InstantiateElement("Magic_sight_Effect", CenterPoint).Object;
                break;
        }
    }
}
