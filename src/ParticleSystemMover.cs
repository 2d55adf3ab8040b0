/*
 * Lets this object's particle systems follow their parent while detached from it. RalroRoAwake
 * subscribes the handlers below by name to events on ParentScript and disables the component.
 * RalroRoReset remembers the parent and scale, moves the transform to the scene root at unit
 * scale, and clears particles. OnEnableParticles or RalroRoOnBecameVisible snap it to the parent
 * and turn emission on at the next LateUpdate. While emitting, Update keeps it on the parent, and
 * OnFree reattaches it and restores the scale. RalroRoReset must run before the others, since they
 * read parentTransform.
 */
using UnityEngine;

public class ParticleSystemMover : RalroRoBehaviour
{
    ParticleSystem[] particleSystems;

    /// <summary>
    /// Found on first access, including any on this object itself; systems added later are not
    /// picked up.
    /// </summary>
    protected ParticleSystem[] ParticleSystems {
        get {
            if (particleSystems == null) {
                particleSystems = GetComponentsInChildren<ParticleSystem>();
            }
            return particleSystems;
        }
    }

    //particle system parent
    bool emitting;
    bool waitForFrame;
    Transform parentTransform;
    Vector3 oldScale;

    public TileMapPoolBehaviourBase ParentScript;

    public override void RalroRoAwake ()
    {
        base.RalroRoAwake();
        // Each ReceiverMethod string names a method below marked [RegisterInvokableMethod].
        ParentScript.SubscribeEvent("RalroRoReset", new RalroRoEvent {Receiver = this, ReceiverMethod = "RalroRoReset" }, true);
        ParentScript.SubscribeEvent("OnDisableParticles", new RalroRoEvent {Receiver = this, ReceiverMethod = "OnDisableParticles" }, true);
        ParentScript.SubscribeEvent("OnClearParticles", new RalroRoEvent {Receiver = this, ReceiverMethod = "OnClearParticles" }, true);
        ParentScript.SubscribeEvent("OnEnableParticles", new RalroRoEvent {Receiver = this, ReceiverMethod = "OnEnableParticles" }, true);
        ParentScript.SubscribeEvent("RalroRoOnBecameVisible", new RalroRoEvent {Receiver = this, ReceiverMethod = "RalroRoOnBecameVisible" }, true);
        ParentScript.SubscribeEvent("OnFree", new RalroRoEvent {Receiver = this, ReceiverMethod = "OnFree" }, true);

        // Disabled so Update and LateUpdate stay idle until the object becomes visible.
        enabled = false;
        emitting = false;
    }

    [RegisterInvokableMethod]
    public void RalroRoReset() {
        // Parent and scale are saved before detaching, since detaching and resetting the scale
        // overwrite them.
        parentTransform = cachedTransform.parent;
        oldScale = cachedTransform.localScale;
        cachedTransform.parent = null;
        cachedTransform.localScale = Vector3.one;
        // Enabled only around the clear and then disabled again, so the component stays idle after
        // a reset.
        enabled = true;
        OnClearParticles();
        enabled = false;

    }

    [RegisterInvokableMethod]
    public void OnEnableParticles() {

        cachedTransform.position = parentTransform.position;
        // Emission is deferred to the next LateUpdate, which runs only while the component is
        // enabled.
        waitForFrame = true;

    }

    void OnReEnableParticles() {

        for (int i = 0, j = ParticleSystems.Length; i < j; i++) {
            ParticleSystems[i].enableEmission = true;
        }
        emitting = true;
    }

    [RegisterInvokableMethod]
    public void OnDisableParticles() {

        for (int i = 0, j = ParticleSystems.Length; i < j; i++) {
            ParticleSystems[i].enableEmission = false; 
        }
        emitting = false;
    }

    [RegisterInvokableMethod]
    public void OnClearParticles() {
        // Unlike OnDisableParticles, this also removes the particles already alive.
        for (int i = 0, j = ParticleSystems.Length; i < j; i++) {
            ParticleSystems[i].Clear();
            ParticleSystems[i].enableEmission = false;
        }
        emitting = false;
    }

    [RegisterInvokableMethod]
    public void RalroRoOnBecameVisible() {
        // emitting is set now so Update follows the parent at once, though emission itself starts
        // in LateUpdate.
        OnEnableParticles();
        enabled = true;
        emitting = true;
    }

    [RegisterInvokableMethod]
    public void OnFree() {
        // Restores the parent and scale saved by RalroRoReset.
        cachedTransform.parent = parentTransform;
        cachedTransform.localScale = oldScale;
        enabled = false;
        emitting = false;
    }
    public void Update() {
        if (emitting) {
            cachedTransform.position = parentTransform.position;
        }
    }

	public void LateUpdate() {
        if (waitForFrame) {
            waitForFrame = false;
            OnReEnableParticles();
        }

    }

}
