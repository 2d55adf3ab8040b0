/*
 * A torch that is lit when it has been interacted with or is not linked; lighting shows its
 * particle objects and light and plays a flash. SwitchState skips the base once-per-reset flip and
 * animation, and a torch already interacted with fires its Trigger when event elements are
 * created.
 */
using UnityEngine;

public class Torch : SwitchableObject
{
    public GameObject[] ParticleSystems;
    public GroundPlatform2DMaskLight lightObject;
    public ParticleSystem Flash;

    public override bool CanReceiveMagicBlast
    {
        get
        {
            return false;
        }
    }

    public override bool CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }

    public override void SwitchState(float multiplier = 1)
    {
        Interact();
        ResetState();
    }

    public override void ResetState()
    {
        var interacted = Interacted() || !baseScript.IsLinked;

        for (int i = 0; i < ParticleSystems.Length; i++)
        {
            ParticleSystems[i].SetActive(interacted);
        }

        lightObject.enabled = interacted;

        if (interacted)
        {
            Flash.Play();
        }
    }

    public override void OnEventElementsInstantiated()
    {
        base.OnEventElementsInstantiated();

        if (Interacted())
        {
            InvokeIfExists("Trigger");
        }
    }

    public override void ResetControllers() {}
}
