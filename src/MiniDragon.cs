/*
 * A small dragon that waits off-screen, joins the player, spits one fireball at a target, then
 * flies away. Reset places it at the camera's left edge two units below the player and starts
 * distance polling. WaitForPosition releases flight, WaitForCast triggers the attack, and FlyAway
 * runs two seconds after the cast. The fireball calls Callback on impact, which shows the first
 * target object, plays the impact sound and shakes the camera.
 */
using System.Collections;
using System.Collections.Generic;
using RalroRo;
using UnityEngine;

public class MiniDragon : Spawning
{
    public const float castModifier = 40f;
    public const float positionCheck = 60f;
    public Transform Staff;

    public Vector2 positionModifier = new Vector2(5f, 10.5f);
    public GameObject MageCastBallPrefab;
    private Vector2 position;
    private bool canFly;
    private const float startZ = -1.5f;
    public EnemyAnimation AnimationController;
    private bool casted;

    private Vector3 positionInternal;
    private float additionalY;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        CancelInvoke();
        StopAllCoroutines();
        enabled = true;
        canFly = false;
        casted = false;
        position = positionModifier;
        additionalY = 0f;
        // Polling starts on the next frame through Invoke, after the CancelInvoke above.
        Invoke("WaitForPosition", 0f);
        AnimationController.Idle();
        CancelInvoke("FlyAway");

        // The left edge is taken at the depth the point is placed at.
        RightPointTransform.position = new Vector3(MainCamera.LeftPositionAtZ(startZ).x, RalroRoSingleton<Player>.Instance.cachedTransform.position.y - 2f, startZ);
        positionInternal = RightPointTransform.position;
    }

    public void WaitForPosition()
    {
        // With a target x of 200, flight starts once the player reaches x 140, and the cast once
        // the player reaches x 160.
        if (RalroRoSingleton<Player>.Instance.cachedTransform.position.x < TargetPosition.x - positionCheck)
        {
            Invoke("WaitForPosition", 0.2f);
        }
        else
        {
            canFly = true;
            Invoke("WaitForCast", 0);
        }
    }
    
    public void WaitForCast()
    {
        if (RalroRoSingleton<Player>.Instance.cachedTransform.position.x < TargetPosition.x - castModifier)
        {
            Invoke("WaitForCast", 0.2f);
        }
        else
        {
            Invoke("Cast", 0f);
        }
    }

    public void Update()
    {
        if (canFly)
        {
            if (casted)
            {
                // After the fireball is thrown, additionalY grows by 3 per second. It is added to
                // both x and y, so the dragon drifts up and ahead of the player.
                additionalY += UnityEngine.Time.deltaTime*3;
            }

            // The z target is the current z plus deltaTime × 3, so depth keeps creeping upward
            // while flying.
            Vector3Extension.Lerp(ref positionInternal, new Vector3(position.x + RalroRoSingleton<Player>.Instance.cachedTransform.position.x + additionalY,
                    position.y + RalroRoSingleton<Player>.Instance.cachedTransform.position.y + additionalY,
                    positionInternal.z + UnityEngine.Time.deltaTime*3),
                UnityEngine.Time.deltaTime*2);
        }
        else
        {
            // Before flight only x is driven, 25 units behind the player. Y and z keep their reset
            // values.
            Vector3Extension.SetXLocal(ref positionInternal, RalroRoSingleton<Player>.Instance.cachedTransform.position.x - 25f);
        }
            
        cachedTransform.position = positionInternal;
    }

    public virtual void Cast()
    {
        AnimationController.Attack();
        Invoke("FlyAway", 2);
    }

    public void ThrowCastBall()
    {
        FireBall b = (Instantiate(MageCastBallPrefab, Staff.position.Add(0.5f, -0.7f), Quaternion.identity) as GameObject).GetComponent<FireBall>();
        b.TargetPosition = TargetPosition;
        b.CallbackHandler = this;
        AudioManager.Assets_Sounds_SoundSFX_Enemies_EvilDragon_SFX_EvilDragon_FireSpit_wav.Play(transform);
        // Setting casted starts the upward drift in Update.
        casted = true;
    }

    public void FlyAway()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(FlyAwayCoroutine());

        InvokeAction(() =>
        {
            m_isEligibleToDespawn = true;
        }, 6);
    }

    IEnumerator FlyAwayCoroutine()
    {
        // Position is the offset from the player, so each step moves the dragon further from the
        // player's side.
        while (true)
        {
            position += FlyAwaySpeed;
            yield return null;
        }
    }

    public void Finished()
    {
        if (TargetObjects != null && TargetObjects.Count > 0 && TargetObjects[0] != null)
        {
            TargetObjects[0].SetActive(true);
        }
    }

    public override void Callback()
    {
        if (TargetObjects != null && TargetObjects.Count > 0 && TargetObjects[0] != null)
        {
            TargetObjects[0].SetActive(true);
        }

        AudioManager.Assets_Sounds_SoundSFX_Enemies_Meteor_SFX_Meteor_Impact_wav.Play();

        MainCamera.Shake(0.3f, 0, 0.3f);
    }
}
