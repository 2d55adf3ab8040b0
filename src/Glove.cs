/*
 * Turns the player's glove into a hit zone during attacks. Its trigger collider is on only between
 * the player's attack start and finish events, and it stays off while the ghost effect has
 * disabled the component. Each trigger contact counts only when the direction to the other
 * collider falls inside the ValidZoneBottom to ValidZoneTop angle band. A counted hit on a
 * tile-map pool plays the hit effects and adds toward achievements. Equipment level changes swap
 * the glove sprite.
 */
using System.Diagnostics;
using RalroRo.Helpers;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Glove : RalroRoSingleton<Glove>
{
    public SpriteRenderer Sprite;
    public ParticleSystem Particle;
    public Sprite[] Sprites;
    private int hitcount = 0; //Number of hits in one round.

    public static int Level //0-2
    {
        // The value indexes Sprites directly, so it has to be a valid index; OnGloveLevelChanged
        // clamps it to 0–2.
        set { RalroRoSingleton<Glove>.Instance.Sprite.sprite = RalroRoSingleton<Glove>.Instance.Sprites[value]; }
    }
    public float ValidZoneBottom;
    public float ValidZoneTop;


    Vector2 CalculateRayCastPosition(float angle)
    {
        //Calculate with triginometric formulas the end of the raycast.
        CircleCollider2D circleCollider2D = GetComponent<Collider2D>().GetComponent<CircleCollider2D>();
        // Gives the point on the collider's circle at the given angle in degrees, in the
        // collider's local space: angle 90 gives offset plus (0, radius).
        return circleCollider2D.offset + circleCollider2D.radius * new Vector2(Mathf.Cos(Mathf.Deg2Rad * angle),
            Mathf.Sin(Mathf.Deg2Rad * angle));
    }
    public void OnDrawGizmosSelected() //This method is only called in editor.
    {
        CircleCollider2D circleCollider2D = GetComponent<Collider2D>().GetComponent<CircleCollider2D>();
        Gizmos.color = Color.blue;
        for (int i = -180; i < 180; i++)
        {
            // Draws one line per whole degree strictly inside the two bounds.
            if (ValidZoneBottom >= i || i >= ValidZoneTop)
                continue;
            Vector3 v =
                GetComponent<Collider2D>().transform.position.Add(circleCollider2D.offset +
                                                                  circleCollider2D.radius*
                                                                  new Vector2(
                                                                      Mathf.Cos(Mathf.Deg2Rad*i),
                                                                      Mathf.Sin(Mathf.Deg2Rad*i)));
            Gizmos.DrawLine(circleCollider2D.transform.position.Add(circleCollider2D.offset), v);
        }
    }

    public override void Start()
    {
        base.Start();
        Equipment.OnGloveLevelChanged += OnGloveLevelChanged;
        Equipment.OnGhostActivated += OnGhostActivated;
        Equipment.OnGhostDeactivated += OnGhostDeactivated;
        OnGloveLevelChanged();
    }

    void OnGhostActivated()
    {
        enabled = false;
        Enable(false);
    }
    void OnGhostDeactivated()
    {
        enabled = true;
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // The level and ghost events are removed.
        Equipment.OnGloveLevelChanged -= OnGloveLevelChanged;
        Equipment.OnGhostActivated -= OnGhostActivated;
        Equipment.OnGhostDeactivated -= OnGhostDeactivated;
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        Player.Instance.OnAttackStarted += OnAttackStarted;
        Player.Instance.OnAttackFinished += OnAttackFinished;
        GameControl.Instance.LevelReset += OnMapStart;
    }

    void OnMapStart()
    {
        Enable(false);
        Level = Equipment.GloveLevel;
    }

    void OnAttackStarted()
    {
        Enable(true);
        hitcount = 0;
    }

    void OnAttackFinished()
    {
        Enable(false);
    }

    public void Enable(bool b)
    {
        // The collider needs both the component enabled and b, so ghost mode keeps it off even
        // during an attack.
        GetComponent<Collider2D>().enabled = enabled && b;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Vector3 objPos = col.bounds.center;
        Vector3 vDir = objPos - GetComponent<Collider2D>().transform.position;
        // The unsigned angle from the right, signed by the y direction, gives -180 to 180. A
        // collider up and to the left at (-1, 1) gives 135, one down and to the left gives -135,
        // and one straight left gives 180, since Mathf.Sign(0) is 1.
        float angle = Vector2.Angle(vDir, Vector2.right)*Mathf.Sign(vDir.y);
        if (MathfHelper.Between(angle, ValidZoneBottom, ValidZoneTop))
        {
            TileMapPoolBehaviourBase pool = col.gameObject.GetComponentInParent<TileMapPoolBehaviourBase>();
            if (pool != null)
            {
                if (pool.Hit())
                {
                    Particle.Emit(1);	
                    PlayerAnimation.PlayerHit(angle);
                    hitcount++;
                    // The equality check means the achievement counts once per attack, on the
                    // third hit since OnAttackStarted reset the count.
                    if (hitcount == 3)
                        Achievements.Consume(AchievementCategoryType.Control_Attack_DamageMaster, 1);
                    if (GameControl.EligibleForSwiftWindAchievement)
                    {
                        if (Player.IsPegasus)
                            GameControl.EligibleForSwiftWindAchievement = false;
                    }
                }
            }
        }
    }

    public void PlayHitAnimation(float angle)
    {
        Particle.Emit(1);
        PlayerAnimation.PlayerHit(angle);
    }
    void OnGloveLevelChanged()
    {
        Level = Mathf.Clamp(Equipment.GloveLevel, 0, 2);
    }
}
