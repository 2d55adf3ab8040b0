using UnityEngine;

/// <summary>
/// The coin magnet around the knight: while the skill is on, its trigger circle has the skill's
/// radius and every coin that enters it is drawn to the knight.
/// </summary>
public class CoinMagnet : RalroRoSingleton<CoinMagnet>
{
    public CircleCollider2D Area;

    /// <summary>
    /// How fast a drawn coin closes in; it covers the way in 1/Speed seconds.
    /// </summary>
    public float Speed = 3f;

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
        // A switched-off circle touches nothing.
        if (!Area.enabled)
        {
            return;
        }

        Coin coin = col.GetComponentInParent<Coin>();
        if (coin != null)
        {
            coin.StartLerp(RalroRoSingleton<Player>.Instance.cachedTransform, Speed);
        }
    }
}
