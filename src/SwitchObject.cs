/*
 * A hittable target switch that works once per reset. The first OnHit plays its hit animation, may
 * activate the next map phase, logs the use, shows the green mesh and plays a sound. RalroRoReset
 * re-arms it with the red mesh and the idle animation.
 */
using UnityEngine;

public class SwitchObject : TileMapPoolBehaviourBase
{
    public bool Hited;
    public Mesh RedTarget;
    public Mesh GreenTarget;
    public SkinnedMeshRenderer MeshRenderer;
    public new Animation AnimationController;
    public int GroupId;

    /// <summary>
    /// Empty here; SwitchObjectBoss overrides it to hit the switch on trigger contact.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D col)
    {
    }

    public override bool OnHit()
    {
        // Repeated hits return false and do nothing until RalroRoReset clears Hited.
        if (Hited)
        {
            return false;
        }

        Hited = true;

        if (AnimationController != null)
        {
            // Looking up a missing clip gives null, so "hit" is used when present and "jumpon"
            // otherwise; "idle" is queued only if that clip exists.
            AnimationController.Play(AnimationController["hit"] ? "hit" : "jumpon");

            if (AnimationController["idle"])
            {
                AnimationController.CrossFadeQueued("idle");
            }
        }

        OnHitFinished();

        return true;
    }

    public virtual void OnHitFinished()
    {
        if (baseScript.ActivatesNextPhase)
        {
            ActivateNextPhase();
        }

		TileMapLogger.Instance.LogSwitchUsed(base.name);
		
        ChangeMesh(GreenTarget);
        PlayHitSound();
    }

    public virtual void PlayHitSound()
    {
           
        AudioManager.Assets_Sounds_SoundSFX_Switches_General_SFX_Target_Switch_01_wav.Play();
    }

    public virtual void ChangeMesh(Mesh mesh)
    {
        MeshRenderer.sharedMesh = mesh;
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null) 
	{
        base.RalroRoReset(element, ground);
        Hited = false;

        ChangeMesh(RedTarget);

        if (AnimationController != null && AnimationController["idle"])
        {
            AnimationController.Play("idle");
        }
	}
}
