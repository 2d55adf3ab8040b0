using UnityEngine;

/// <summary>
/// A trigger circle around the knight that a skill switches on with its radius; each coin that
/// enters it while it is on goes to OnCoin.
/// </summary>
public abstract class CoinTriggerArea<T> : RalroRoSingleton<T> where T : CoinTriggerArea<T>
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
        // A switched-off circle touches nothing.
        if (!Area.enabled)
        {
            return;
        }

        Coin coin = col.GetComponentInParent<Coin>();
        if (coin != null)
        {
            OnCoin(coin);
        }
    }

    protected abstract void OnCoin(Coin coin);
}
