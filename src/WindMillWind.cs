/*
 * A windmill that toggles between running and stopped once per reset. Running plays wind and hay
 * particles, shows the blur sprites, frees the wheel body and motor, and loops a sound; stopping
 * reverses each of these. Each time it becomes visible a watcher coroutine restarts. Once the
 * mill's x passes the visibility threshold, the watcher stops emission and, seven seconds later,
 * allows despawn.
 */
using UnityEngine;
using System.Collections;

public class WindMillWind : TileMapPoolBehaviourBase {

    public ParticleSystem Wind;
    public ParticleSystem Hay;
	/// <summary>
	/// Starting state set from the inspector; the private state below holds the current one.
	/// </summary>
	public bool State;
    private bool state;
    private bool hit;
    public WheelJoint2D wheelJoint;
    public SpriteRenderer[] Blur;
    System.Collections.IEnumerator ParticleWatcherEnumerator;
    int counter;

    public override void OnTrigger()
    {
        // One toggle per reset; hit is cleared in RalroRoReset.
        if (!hit)
        {
            hit = true;
            state = !state;
            Switch();
            AchieveAchievement();
        }
    }

    public void Switch()
    {
        if (state)
        {
            Wind.Play();
            Hay.Play();
            FadeBlur(1);
            wheelJoint.GetComponent<Rigidbody2D>().isKinematic = false;
            wheelJoint.useMotor = true;
            AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mill_SFX_Enviro_Windmill_LP_wav.Play(cachedTransform);
        }
        else
        {
            FadeBlur(0);
            Wind.Stop();
            Hay.Stop();
            wheelJoint.GetComponent<Rigidbody2D>().isKinematic = true;
            wheelJoint.useMotor = false;
            AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mill_SFX_Enviro_Windmill_LP_wav.Stop(cachedTransform);
        }
    }

    bool canDespawn = false;

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        // The watcher allows the despawn once the mill is behind the player.
        if (ParticleWatcherEnumerator != null)
            StopCoroutine(ParticleWatcherEnumerator);
        StartCoroutine(ParticleWatcherEnumerator = ParticleWatcher());
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        canDespawn = false;
        state = State;
        Switch();
        if (!state)
        {
            // Stopping leaves live particles, so clearing them keeps a stopped mill from showing
            // leftovers after reset.
            Wind.Clear(withChildren: true);
            Hay.Clear(withChildren: true);
        }

        hit = false;
        // Rotations go back to their start values so a reset mill does not keep the spin from its
        // last run.
        Hay.transform.parent.rotation = Quaternion.identity;
        wheelJoint.transform.rotation = element.WorldRotation;
    }


    IEnumerator ParticleWatcher()
    {
        while (VisibilityThreshold > cachedTransform.position.x)
        {
            yield return new WaitForSeconds(1);
        }

        Wind.enableEmission = false;
        Hay.enableEmission = false;
        counter = 0;

        // Counts seven one-second waits, so despawn opens about 7 s after emission stops.
        while (counter < 7)
        {
            counter++;
            yield return new WaitForSeconds(1);
        }

        canDespawn = true;
    }

    protected override bool isEligibleToDespawn
    {
        get
        {
            return canDespawn;
        }
    }

    public void FadeBlur(float alpha)
    {
        for (int i = 0; i < Blur.Length; i++)
        {
            Blur[i].color = Color.white.SetAlpha(alpha);
        }
    }



}
