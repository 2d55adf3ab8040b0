/*
 * Pooled finish line that breaks for the first Player or OpponentKnight to enter it: the player
 * triggers fireworks after a delay, and an opponent is told it won. The played flag blocks later
 * entries until RalroRoReset re-arms it and re-samples the destroy animation.
 */
using UnityEngine;

public class FinishLine : TileMapPoolBehaviourBase
{
    bool played = false;

    public EnemyAnimation Animation;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground)
    {
        base.RalroRoReset(element, ground);
        played = false;
        Animation.DestroyEntry.Sample();
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (!played)
        {
            // Player is checked first, so a collider holding both components counts as the player.
            if (col.GetComponent<Player>())
            {
                played = true;
                Animation.Destroy();
                AudioManager.Assets_Sounds_SoundSFX_Enemies_Spear_SFX_Impact_Spear_01_wav.Play().pitch = 2;
                InvokeAction(() => FireworksExplosion.Pop(true), 1);
            }
            else if (col.GetComponent<OpponentKnight>())
            {
                played = true;
                Animation.Destroy();
                AudioManager.Assets_Sounds_SoundSFX_Enemies_Spear_SFX_Impact_Spear_01_wav.Play().pitch = 2;
                col.GetComponent<OpponentKnight>().Win();
            }
        }
    }

    [RegisterEventMethod]
    public void BreakLine()
    {
        
    }
}
