/*
 * Projectile that flies from its start to TargetPosition, facing its direction of travel and
 * scrolling its texture. On arrival it destroys the listed objects and schedules its own
 * destruction 2 s later. It then notifies the callback and the switchable target, and optionally
 * pops an explosion.
 */
using UnityEngine;
using RalroRo.Extensions;

public class FireBall : RalroRoBehaviour
{
    public GameObject[] HideGameObjects;
    public Vector3 TargetPosition;
    public ISwitchable Target;
    float t = 0f;
    Vector3 startPos;
    Vector3 currentPos;
    Vector3 lastPos;
    public ICallback CallbackHandler;
    float speed;
    public bool Inverted;
    public bool NeedExplosion = true;
    bool finished;
    Vector3Ref lerpRef;

    void Start()
    {
        t = 0;
        // Despite its name this is a travel time in seconds: distance divided by 23 or 40 units
        // per second. For example, 80 units takes 2 s when not inverted.
        speed = Vector2.Distance(TargetPosition, cachedTransform.position) / (Inverted ? 23f : 40f);
        startPos = cachedTransform.position;
        currentPos = startPos;
        lastPos = startPos;
    }

    void Update()
    {
        t += Time.deltaTime / speed;
        float y = Mathf.Lerp(startPos.y, TargetPosition.y, t);
        currentPos = lerpRef.Lerp(startPos, TargetPosition.SetY(y), t);
        Vector3 deltaPosition = (currentPos - lastPos).normalized;
        // Heading comes from this frame's motion; on the first frame the motion is zero, which
        // gives an angle of 0.
        cachedTransform.rotation = Quaternion.AngleAxis(Mathf.Atan2(deltaPosition.y, deltaPosition.x) * Mathf.Rad2Deg, Vector3.forward);
        lastPos = currentPos;
        cachedTransform.position = currentPos;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(t * 3f, 0);
        if (t > 1 && !finished)
            Finished();
    }


    void Finished()
    {
        finished = true;

        for (int i = 0; i < HideGameObjects.Length; i++)
            Destroy(HideGameObjects[i]);

        Destroy(cachedGameObject, 2);

        if (CallbackHandler != null)
            CallbackHandler.Callback();

        // Disabling stops Update, so the projectile no longer moves after arrival.
        enabled = false;

        if (Target != null)
            Target.Trigger();

        if (NeedExplosion)
            Explosion.Pop(cachedTransform.position, true, true);
    }
}
