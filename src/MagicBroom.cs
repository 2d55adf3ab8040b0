/*
 * An enemy that appears above and behind the player and dives to its placed position. Reset stores
 * that position as the target. Becoming visible (once per reset) moves the broom to the player's
 * position plus (-10, 15), makes its collider a trigger and starts the Fly coroutine. Touching the
 * player's ground collider during the dive kills the player or destroys the broom. Landing
 * restores solid collision, and only then does leaving the screen reach the base handling.
 */
using System.Collections;
using RalroRo;
using UnityEngine;

public class MagicBroom : BaseEnemy
{
    public float StartVelocity = 75f;
    public GameObject objectDie;

    private bool started;
    private Vector2 StartPositionFromPlayer = new Vector2(-10f, 15f);
    protected float time;
    protected float timeX;
    protected float timeY;
    protected float speed;
    private Vector3 startPos;
    private Vector3 TargetPosition;
    public const float RotationConstant = 1f;
    private bool isGrounded;
    protected IEnumerator FallEnumerator;
    public MovingJumpingEnemyAnimation AnimationController { get { return (MovingJumpingEnemyAnimation)base.AnimationController; } }

    public override void Precache()
    {
        base.Precache();
        TileMapPool.PreloadElement(objectDie);
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        // The death object is spawned only while Status still reads Normal after base.OnDie.
        if (objectDie != null && Status == StatusEnum.Normal)
        {
            TileMapPool.InstantiateElement(objectDie, cachedTransform.position);
        }

        // Subclasses override this step. Here it despawns the object.
        HideFromScreen();
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        TargetPosition = cachedTransform.position;
        started = false;
        isGrounded = false;
    }

    public override void RalroRoOnBecameVisible()
    {
        if (!started)
        {
            base.RalroRoOnBecameVisible();
            cachedTransform.position = cachedTransform.position.Set(Player.GetPosition().Add(StartPositionFromPlayer));
            // The broom starts rotated 90° and the dive turns it down to 20° as it lands.
            cachedTransform.rotation = Quaternion.Euler(0, 0, 90);
            GetComponent<Collider2D>().isTrigger = true;
            // Time advances by deltaTime / speed and speed itself shrinks each frame, so progress
            // accelerates. Starting at 1.5, time reaches 1 after about 0.95 s, when speed is near
            // 0.55.
            speed = 1.5f;
            startPos = cachedTransform.position;
            AnimationController.Fall();
            StartCoroutine(FallEnumerator = Fly());
            started = true;
        }
    }

    public override void RalroRoOnBecameInvisible()
    {
        // Leaving the screen during the dive does not reach base handling.
        if (isGrounded)
        {
            base.RalroRoOnBecameInvisible();
        }
    }

    IEnumerator Fly()
    {
        time = 0f;
        timeX = 0f;
        while (time < 1)
        {
            time += UnityEngine.Time.deltaTime / speed;
            speed -= UnityEngine.Time.deltaTime;

            // X eases in faster than y, because each frame it restarts from half its previous
            // value toward 1. Near the end, time and timeX both reach 1, so the broom lands
            // exactly on TargetPosition.
            timeX = Mathf.Lerp(timeX * 0.5f, 1, time);
            timeY = time;

            float posX = Mathf.Lerp(startPos.x, TargetPosition.x, timeX);
            float posY = Mathf.Lerp(startPos.y, TargetPosition.y, timeY);

            cachedTransform.position = new Vector3(posX, posY, cachedTransform.position.z);

            // When timeX is 0 the rotation is 90°, and when it is 1 the rotation is 20°.
            float rotation = 70f * (1f - timeX) + 20;

            cachedTransform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
            yield return null;
        }

        HitTheGround();
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Only the player's ground collider counts, and an unprotected player in Normal status
        // dies. Any other state makes the broom die instead.
        if (col == RalroRoSingleton<Player>.Instance.characterController2D.GroundCollider.GetComponent<Collider2D>())
        {
            if (Status == StatusEnum.Normal && !IsPlayerProtected(true))
            {
                KillThePlayer();
            }
            else
            {
                Die();
            }
        }
    }
    public virtual void HitTheGround()
    {
        isGrounded = true;
        GetComponent<Collider2D>().isTrigger = false;
        AnimationController.Land();
    }

    public virtual void HideFromScreen()
    {
        TileMapPool.Despawn(gameObject);
    }
}
