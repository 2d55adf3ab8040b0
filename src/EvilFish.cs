/*
 * Fish enemy pinned to its spawn x that leaps at the player. Once visible, it polls every 0.02 s.
 * When it is alive and normal and the player comes within 13 units on x, it switches to dynamic
 * physics and runs a jump coroutine aimed above the player's expected peak. Water entry is handled
 * only while it falls after that jump.
 */
using System.Collections;
using UnityEngine;

public class EvilFish : BaseEnemy
{
    /// <summary>
    /// The spawn x is read from the tile element on reset, and FixedUpdate writes it back each
    /// physics step so the fish only moves vertically.
    /// </summary>
    float xPos = 0;
    bool jumped;
    float startVelocity = 0;
    /// <summary>
    /// The jump starts once fish x minus player x drops below this, which also holds after the
    /// player has passed it.
    /// </summary>
    float jumpDistance = 13f;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        // Kinematic bodies ignore gravity, so the fish stays put until OnAttack releases it.
        cachedRigidbody2D.isKinematic = true;
        xPos = element.WorldPosition.x;
        jumped = false;
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();
        // Polling starts at once, repeats every 0.02 s, and is cancelled by CheckPlayerPosition
        // when the jump triggers.
        InvokeRepeating("CheckPlayerPosition", 0, 0.02f);
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
    }

    void CheckPlayerPosition()
    {
        if (isAlive)
            if ((cachedTransform.position.x - Player.Instance.cachedTransform.position.x) < jumpDistance)
            {
                if (Status == StatusEnum.Normal)
                {
                    OnAttack();
                    CancelInvoke("CheckPlayerPosition");
                    jumped = true;
                }
            }
    }

    public override void OnPlayerDie()
    {
        base.OnPlayerDie();
        AudioManager.Assets_Sounds_SoundSFX_Enemies_EvilFish_SFX_Chewing_wav.Play();
    }

    public void OnAttack()
    {
        Debug.Log("Jump");
        cachedRigidbody2D.isKinematic = false;
        StartCoroutine(Jump());
    }

    IEnumerator Jump()
    {
        // Example: the player is 3 above and standing, so the height of a JumpForceY jump is
        // added. The sum is capped at 10 and then 5 more is added, so launch height is at most 15.
        float yDistance = Player.Instance.cachedTransform.position.y - cachedTransform.position.y;
        if (Player.Instance.characterController2D.Jumping)
        {
            yDistance += Player.Instance.cachedRigidbody2D.GetHeightByForce(Player.Instance.characterController2D.Velocity.y);
        }
        else
        {
            yDistance += Player.Instance.cachedRigidbody2D.GetHeightByForce(Player.Instance.JumpForceY);
        }

        yDistance = Mathf.Min(yDistance, 10);
        float yVelo = cachedRigidbody2D.GetForceForHeight(yDistance + 5);
        cachedRigidbody2D.velocity = cachedRigidbody2D.velocity.SetY(yVelo);
        startVelocity = cachedRigidbody2D.velocity.y;
        float currentVelocity = cachedRigidbody2D.velocity.y;
        Quaternion TargetQuaternion = Quaternion.Euler(new Vector3(0, 0, -90));

        // The tilt runs from -90 degrees at launch toward upright as upward speed falls to zero,
        // and the coroutine ends at the apex.
        while (currentVelocity > 0)
        {
            cachedTransform.rotation = Quaternion.Lerp(Quaternion.identity, TargetQuaternion, currentVelocity / startVelocity);
            yield return null;
            currentVelocity = cachedRigidbody2D.velocity.y;
        }
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        cachedRigidbody2D.velocity = Vector3.zero;
    }

    public void FixedUpdate()
    {
        // X is reset every physics step, so gravity and jumps only change y.
        cachedTransform.position = cachedTransform.position.SetX(xPos);
    }

    public override void OnWaterEnter(Collider2D col, WaterBase water, int waterIndex, float yOffset = 0, bool floating = true)
    {
        // Only counts as water entry when falling faster than 1 unit per second after a jump, and
        // then passes a y offset of 2 with floating off.
        if (cachedRigidbody2D.velocity.y < -1 && jumped)
            base.OnWaterEnter(col, water, waterIndex, 2, false);
    }
}
