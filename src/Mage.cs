/*
 * A flying caster that enters from the camera's left edge, follows the player, casts, then flies
 * away. Setup resets state and picks a start mode. GandalfFast spawns poll the player's distance
 * before casting, while the others cast after one second. Update moves the position toward an
 * offset from the player while canFly is set, and otherwise holds it 25 units behind the player.
 * Cast schedules FlyAway two seconds later. FlyAway's endless coroutine pushes the offset by
 * FlyAwaySpeed every frame, and six seconds later the object is marked eligible to despawn.
 */
using System.Collections;
using RalroRo;
using UnityEngine;

public class Mage : Spawning
{
    public const float castModifier = 55f;
    public Transform Staff;

    public Vector2 positionModifier = new Vector2(5f, 10.5f);
    public GameObject MageCastBallPrefab;
    private Vector2 position;
    private bool canFly;
    private Vector3 positionInternal;
    public Animation MageAnimation;

    public override void Setup(TileMapElement element, TileMapGround ground = null)
    {
        base.Setup(element, ground);
        // Clears invokes and coroutines left from a previous use, such as a fly-away that is still
        // running.
        CancelInvoke();
        StopAllCoroutines();
        MageAnimation.PlayQueued("mage_fly");
        enabled = true;
        canFly = false;
        position = positionModifier;

        // position where it will spawn
        RightPointTransform.position = new Vector3(MainCamera.CameraLeftCorner.x, RalroRoSingleton<Player>.Instance.cachedTransform.position.y + 12f, cachedTransform.position.z);
        // Update always writes positionInternal to the transform, so it must start at the spawn
        // point.
        positionInternal = RightPointTransform.position;

        CancelInvoke("FlyAway");

        if (Script.SpawnedBySomething == SpawnedBy.GandalfFast)
        {
            WaitForCast();
        }
        else
        {
            Invoke("Cast", 1);
            canFly = true;
        }

        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Eagle_Screech_wav.Play();
    }

    public void WaitForCast()
    {
        // Polls every 0.1 s until the player is within castModifier of the target. With a target x
        // of 300, the cast fires once the player reaches x 245.
        if (RalroRoSingleton<Player>.Instance.cachedTransform.position.x < TargetPosition.x - castModifier)
        {
            Invoke("WaitForCast", 0.1f);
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
            // The target is offset from the player and interpolated by deltaTime × 2 each frame,
            // so the mage trails a moving player instead of snapping to it.
            Vector3Extension.Lerp(ref positionInternal, position + Player.GetPosition(), UnityEngine.Time.deltaTime * 2);
        }
        else
        {
            Vector3Extension.SetXLocal(ref positionInternal, RalroRoSingleton<Player>.Instance.cachedTransform.position.x - 25f);
        }

        Vector3Extension.SetZLocal(ref positionInternal, -1.5f);

        // Depth is forced to -1.5 on both branches before the position is applied.
        cachedTransform.position = positionInternal;
    }

    public virtual void Cast()
    {
        canFly = true;
        MageAnimation.CrossFade("mage_castspell");
        MageAnimation.PlayQueued("mage_fly");
        Invoke("FlyAway", 2);
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Mage_WandCast_01_wav.Play();
    }

    private void ThrowCastBall()
    {
        MageCastBall b = (Instantiate(MageCastBallPrefab, Staff.position, Quaternion.identity) as GameObject).GetComponent<MageCastBall>();
        // The ball receives the same target point and object list, and it reveals those objects as
        // it reaches them.
        b.TargetPosition = TargetPosition;
        b.TargetObjects = TargetObjects;
    }

    public void FlyAway()
    {
        // An inactive object cannot start coroutines, so the fly-away and the despawn timer are
        // both skipped.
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
        while (true)
        {
            position += FlyAwaySpeed;
            yield return null;
        }
    }

    public void FlapDown()
    {
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Eagle_WingFlap_Down_01_wav.Play();
    }

    public void FlapUp()
    {
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Eagle_WingFlap_Up_01_wav.Play();
    }
}
