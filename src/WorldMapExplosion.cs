using UnityEngine;

/// <summary>
/// A firework burst on the world map, taken from the pool of the "WorldMapExplosion" prefab; it
/// goes back to the pool once its particles have lived their time.
/// </summary>
public class WorldMapExplosion : MonoBehaviour
{
    public const string PrefabName = "WorldMapExplosion";

    public ParticleSystem Particles;

    public static void Pop(Vector3 position)
    {
        WorldMapExplosion explosion = ObjectPool.Spawn<WorldMapExplosion>(PrefabName, null, position, Quaternion.identity, true);
        explosion.Particles.Play();
        ObjectPool.Despawn(explosion.gameObject, explosion.Particles.startLifetime);
    }
}
