/*
 * A spider enemy. When the player has a passive "Protects" skill of the spider's category, a
 * coroutine waits for the player to come near or pass the spider, then pulls it up by its
 * ping-pong controller or by tweening its rope. While the spider is visible it loops a walk sound.
 * When the player dies it plays a particle effect and shows BrisaBex one second later. Turning to
 * gold stops the waiting coroutine, halts movement and hides the eye.
 */
using RalroRo;
using UnityEngine;
using System.Collections;

public class EnemySpider : BaseEnemy
{
    public GameObject BrisaBex;
    public ParticleSystem BrisaBexParticle;
    /// <summary>
    /// This stores the handle of WaitForRange so that OnFree and OnTurnToGold can stop it.
    /// </summary>
    Coroutine WaitForRangeCoroutine;
    public GameObject Eye;

    TweenRunner<Vector3Tween> currentTween;

    public bool SpiderHelmetOn
    {
        // True when any equipped skill is passive, has Action "Protects" and shares this enemy's
        // Category. Find returns null when none matches.
        get { return Equipment.Skills.Find((SkillProperty p) => p.Activation == SkillProperty.ActivationEnum.Passive && p.Action == "Protects" && Category == p.Category) != null; }
    }

    public override bool OnHit()
    {
        // Any hit is routed to the player hit-box collision handler, and the method returns false.
        OnPlayerHitBoxCollision(true);
        return false;
    }

    public override void OnPlayerDie()
    {
        StartCoroutine(ShowBrisabex());
    }

    IEnumerator ShowBrisabex()
    {
        BrisaBexParticle.Play();
        yield return new WaitForSeconds(1f);
        BrisaBex.SetActive(true);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground)
    {
        base.RalroRoReset(element, ground);

        // Reset reverses OnPlayerDie and OnTurnToGold by hiding BrisaBex and showing the eye
        // again.
        BrisaBex.SetActive(false);
        Eye.SetActive(true);
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        if (SpiderHelmetOn)
        {
            WaitForRangeCoroutine = this.StartCoroutine(WaitForRange());
        }
        // The returned source is set to loop, and RalroRoOnBecameInvisible stops it.
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Spider_SFX_Spider_WalkChat_wav.Play(transform).loop = true;
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        AudioManager.Assets_Sounds_SoundSFX_Enemies_Spider_SFX_Spider_WalkChat_wav.Stop(transform);
    }

    public override void OnFree()
    {
        base.OnFree();
        if (WaitForRangeCoroutine != null)
            StopCoroutine(WaitForRangeCoroutine);
    }

    IEnumerator WaitForRange()
    {
        Vector3 Playerpos;
        // The position is sampled once per frame until the player reaches the spider's x or comes
        // within 15 units. For example, with the spider at (20,0), a player at (0,0) is 20 away
        // and waiting continues; at (6,0) the distance is 14 and the loop exits.
        do
        {
            Playerpos = Player.GetPosition();
            yield return null;
        }
        while (Playerpos.x < cachedTransform.position.x && Vector2.Distance((Vector2)Playerpos, (Vector2)cachedTransform.position) > 15f);

        // A ping-pong controller takes priority. Without one, the object from the Rope2DObject
        // component is tweened 15 units up over 1 second.
        PingPongMovementController pingPong = GetComponent<PingPongMovementController>();
        if (pingPong != null)
        {
            pingPong.Stop();
            pingPong.LerpToUp();
        }
        else
        {
            Transform ropeTransform = GetComponent<Rope2DObject>().Rope.transform;
            Vector3Tween.Start(this, ref currentTween, (Vector3 value) =>
            {
                ropeTransform.position = value;
            }, ropeTransform.transform.position, ropeTransform.transform.position.AddY(15f), 1f);
        }
        AnimationController.Destroy();
    }

    protected override void OnTurnToGold()
    {
        base.OnTurnToGold();
        if (WaitForRangeCoroutine != null)
            StopCoroutine(WaitForRangeCoroutine);
        // Stops the PingPongMovementController when one is present.
        PingPongMovementController pingPong = GetComponent<PingPongMovementController>();
        if (pingPong != null)
            pingPong.Stop();
        Eye.SetActive(false);
        // Kinematic keeps physics from moving the gold spider.
        cachedRigidbody2D.isKinematic = true;
    }

    public override void OnEnableMovementController()
    {
        // Only a dormant spider re-enables movement; any other status leaves it off.
        if (Status == StatusEnum.dormant)
        {
            base.OnEnableMovementController();
        }
    }
}
