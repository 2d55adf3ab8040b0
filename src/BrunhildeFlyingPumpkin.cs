/*
 * Pumpkin variant that flies for a short time, then loses gravity and has its velocity damped each
 * frame until it hangs still.
 */
using RalroRo;
using UnityEngine;

public class BrunhildeFlyingPumpkin : BrunhildeBasePumpkin
{
    float flyTime;

    public void Stop()
    {
        cachedRigidbody2D.gravityScale = 0;
        handleVelocity = true;
    }

    TweenRunner<ActionTween> FlyRunner; 

    private bool handleVelocity;

    public void Update()
    {
        if (handleVelocity)
        {
            // Moves the velocity 5·dt of the way toward zero each frame.
            cachedRigidbody2D.velocity = (Vector2)Vector3.Lerp(cachedRigidbody2D.velocity, Vector3.zero, Time.deltaTime*5);
        }
    }

    public void Setup(int i)
    {
        cachedRigidbody2D.velocity = new Vector2(Random.Range(30, 35) + i*Random.Range(5, 10), 0);
        // For example, index 0 flies for 0.3–0.4 s and index 2 for 0.5–0.8 s.
        flyTime = Random.Range(0.1f, 0.2f)*(i + 1) + 0.2f;
        cachedRigidbody2D.gravityScale = Random.Range(0.5f, 1);
        ActionTween.Start(this, ref FlyRunner, flyTime, Stop);
        handleVelocity = false;
    }

    public override void OnFree()
    {
        base.OnFree();
        if (FlyRunner != null)
        {
            FlyRunner.Stop();
        }
    }
}
