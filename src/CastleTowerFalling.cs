/*
 * Pooled tile-map element for a tower that collapses when it dies. OnDie plays the destroy
 * animation and a low-pitched impact, and spawns a pooled explosion at explosionPosition. Five
 * seconds later PlayDestroySound adds a second sound and a camera shake. Reset and becoming
 * invisible both re-sample DestroyAnim before the element is seen again.
 */
using UnityEngine;

public class CastleTowerFalling : TileMapPoolBehaviourBase
{
    public AnimationEntry DestroyAnim;
    public Transform explosionPosition;

    const string ObjectName = "Explosion_Middle";
    public override void Precache()
    {
        base.Precache();
        // Preloads one explosion instance, so the spawn in OnDie can take it from the pool.
        TileMapPool.PreloadElement(TileMapPool.GetGameObject(ObjectName), 1);
    }

    public override bool WaitForGameStart()
    {
        return false;
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        DestroyAnim.Sample();
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        DestroyAnim.PlayAnimation(false, false, true);
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Meteor_SFX_Meteor_Impact_wav.Play().pitch = 0.5f;
        // Invoked by name, so renaming PlayDestroySound without updating this string silently
        // drops the delayed sound and shake.
        Invoke("PlayDestroySound",5f);
        TileMapPool.Despawn(TileMapPool.InstantiateElement(ObjectName, explosionPosition.position, Vector3.zero).Object, 5);

    }
    public SoundEntry ImpactSound;
    public void PlayDestroySound() {
      AudioManager.PlaySound(ImpactSound.Name).pitch = 0.5f;
      MainCamera.Shake(1f, 0.2f, 0.5f, 0.1f);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        DestroyAnim.Sample();
    }
}
