using UnityEngine;

/// <summary>
/// The curse of the coin magnet: while the skill is on, its trigger circle around the knight has
/// the skill's radius and every coin that enters it slides away and vanishes before he can take it.
/// </summary>
public class AntiCoinMagnet : RalroRoSingleton<AntiCoinMagnet>
{
    public CircleCollider2D Area;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        if (Area == null)
        {
            Area = GetComponent<CircleCollider2D>();
        }
        Area.isTrigger = true;
        Area.enabled = false;
    }

    public static void Activate(float radius)
    {
        Instance.Area.radius = radius;
        Instance.Area.enabled = true;
    }

    public static void Deactivate()
    {
        Instance.Area.enabled = false;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (!Area.enabled)
        {
            return;
        }

        Coin coin = col.GetComponentInParent<Coin>();
        if (coin != null)
        {
            coin.OnAntiCoinMagneted();
        }
    }
}
