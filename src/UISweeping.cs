/*
 * Makes a UI element drift around its starting local position while enabled, picking random
 * targets within Radius on each axis and easing toward each with SmoothDamp.
 */
using RalroRo;
using UnityEngine;
using System.Collections;

public class UISweeping : RalroRoBehaviour
{
    public float Radius = 0.5f;
    Vector2 initPos;
    public float Speed = 3f;
    float t;
    Vector2 endPos;
    Coroutine CurrentFlyCoroutine;
    public void Awake()
    {
        initPos = cachedRectTransform.localPosition;
    }

    public void OnEnable()
    {
        CurrentFlyCoroutine = StartCoroutine(Fly());
    }

    public void OnDisable()
    {
        if (CurrentFlyCoroutine != null)
        {
            StopCoroutine(CurrentFlyCoroutine);
        }
    }

    IEnumerator Fly()
    {
        // vel carries over between targets, so SmoothDamp continues from the current motion.
        Vector2 vel = Vector2.zero;
        // Speed varies by up to 10 percent each time the coroutine starts, and each leg lasts
        // 1/currentspeed seconds, about 0.33 s for a speed of 3.
        float currentspeed = Speed * Random.Range(0.9f, 1.1f);
        while (true)
        {
            t = 0;
            endPos = initPos.Add(Random.Range(-Radius, Radius), Random.Range(-Radius, Radius));
            while (t < 1)
            {
                cachedRectTransform.localPosition = Vector2.SmoothDamp(cachedRectTransform.localPosition, endPos, ref vel, 1f / currentspeed);
                t += Time.deltaTime * currentspeed;
                yield return null;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(this.transform.position, Radius);
    }
}
