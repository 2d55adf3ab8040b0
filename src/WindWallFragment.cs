/*
 * Spins a fragment at a random rate and moves it on a loop by adding cosine and sine steps to its
 * local position.
 */
using UnityEngine;

public class WindWallFragment : RalroRoBehaviour {


    float angle;
    Vector3 positionCache;
    public float a;
    public float b;
    float alpha;
    float alphaSpeed;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        positionCache = cachedTransform.localPosition;
        angle = Random.Range(-360f, 360f);
        alphaSpeed = Random.Range(1f, 2f);
        alpha = Random.Range(-10f, 10f);
    }

    public void FixedUpdate()
    {
        

        cachedTransform.Rotate(Vector3.forward, Time.fixedDeltaTime * angle);

        alpha += Time.fixedDeltaTime * 5;

        // With phase step d = 5 * fixedDeltaTime * alphaSpeed, the path is roughly an ellipse with
        // half-widths a / d and b / d; for example, a = 0.1 and d = 0.1 give 1.
        positionCache.x += a * Mathf.Cos(alpha * alphaSpeed);
        positionCache.y += b * Mathf.Sin(alpha * alphaSpeed);
        cachedTransform.localPosition = positionCache;

       
        
    }

	



}
