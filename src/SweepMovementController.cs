/*
 * Moves the object in an endless series of random hops around its initial position. Each pass of
 * Fly picks a random end point within Radius of the initial position on x and y, then eases from
 * the current start toward it over a time that grows with distance. Each hop starts where the
 * previous one ended. The coroutine runs while the component is enabled and is stopped by
 * OnDisable or Stop.
 */
using System.Collections;
using RalroRo;
using UnityEngine;

public class SweepMovementController : MovementController {
    private Vector3   initPos;
    private Vector3   startPos;
    private float     startTime;
    private Vector3   startNoiseVelocity;
    private float     t;
    private Vector3   endPos;
    public float      Radius = 1f;
    public float      Speed  = 1f;

    private Coroutine CurrentFlyCoroutine;

    public void Initialize(TileMapElement element,Transform tr) {
        startPos  = tr.position;
        initPos   = tr.position;
        Radius    = Mathf.Max(0.5f,element.SweepRadius);
        Speed     = element.SweepSpeed;
    }

    public void OnEnable() {
        CurrentFlyCoroutine = StartCoroutine(Fly());
    }

    public void OnDisable() {
        if (CurrentFlyCoroutine != null) {
            StopCoroutine(CurrentFlyCoroutine);
        }
    }
    private IEnumerator Fly() {
        for (;;) {
            t            = 0;
            startTime    = Time.time;
            startNoiseVelocity = new Vector2(Random.Range(-Radius, Radius), Random.Range(-Radius, Radius));
            endPos       = initPos.Add(Random.Range(-Radius, Radius), Random.Range(-Radius, Radius));
            // Speed acts as seconds per unit of distance, so Speed 2 over 3 units gives 6 seconds.
            float journeyDuration = Speed * Vector2.Distance(startPos, endPos);

            while (t < 1) {
                // Ending at 1.01 lets t pass 1 so the loop exits, and a zero duration jumps
                // straight to the end.
                t                 = Mathf.SmoothStep(0.0f, 1.01f, journeyDuration != 0f ? ((Time.time - startTime) / journeyDuration) : 1f);
                // The blend target starts offset by the random noise vector and slides to the end
                // point, which bends the hop into a curve.
                var velocity = Vector2.Lerp(startPos + startNoiseVelocity,endPos,t);
                cachedTransform.position  = Vector3.Lerp(startPos, velocity, t);
                yield return null;
            }

            startPos = cachedTransform.position;
        }
    }

    public override void Stop() {
        base.Stop();
        if (CurrentFlyCoroutine != null) {
            StopCoroutine(CurrentFlyCoroutine);
        }
    }
}
