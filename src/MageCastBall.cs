/*
 * A star projectile that travels from its spawn point to a target point, then hops from one target
 * object to the next. Each time t passes 1, Update either starts the next leg via Activate or ends
 * with Finished. Both paths spawn the effect and, after VisiblityDelay, show the object at the
 * current index.
 */
using System.Collections.Generic;
using RalroRo;
using UnityEngine;

public class MageCastBall : RalroRoBehaviour
{
    public Transform Star1;
    public Transform Star2;
    public Vector3 Rotation;
    public Vector3 TargetPosition;
    private float t;
    private Vector3 startPos;
    public const float NoiseY = 10f;

    public List<GameObject> TargetObjects;
    private int index;

    public GameObject SpawnEffect;

    public float VisiblityDelay = 0.1f;

    private Vector3Ref lerpRef;

    public float DeltaTimeMultiplier = 2.2f;

    private void Start()
    {
        t = 0f;
        startPos = cachedTransform.position.SetZ(0f);
        index = 0;
    }

    private void Update()
    {
        Star1.Rotate(Rotation);
        Star2.Rotate(-Rotation);

        // With the multiplier at 2.2, each leg takes about 0.45 s.
        t += UnityEngine.Time.deltaTime * DeltaTimeMultiplier;

        // The y endpoint starts NoiseY above the start height and slides to the target height. For
        // example, with both heights at 0 and t at 0.5, the endpoint's y is 5.
        float y = Mathf.Lerp(startPos.y + NoiseY, TargetPosition.y, t);
        cachedTransform.position = lerpRef.Lerp(startPos, TargetPosition.SetY(y), t);

        if (t > 1f)
        {
            // With three targets, the arrivals reveal objects 0, 1 and 2, and only the last
            // arrival goes through Finished.
            if (index < TargetObjects.Count - 1)
            {
                Activate();
            }
            else
            {
                Finished();
            }

        }
    }

    private void Activate()
    {
        EnableObject();
        index++;
        startPos = cachedTransform.position;
        TargetPosition = TargetObjects[index].transform.position;
        t = 0f;
        AudioManager.Assets_Sounds_SoundSFX_Menu_SFX_Menu_AreaReveal_wav.Play();
    }

    private void Finished()
    {
        Destroy(Star1.gameObject);
        Destroy(Star2.gameObject);
        Destroy(cachedGameObject, 2);
        enabled = false;
        EnableObject();
    }

    private void EnableObject()
    {
        TileMapPool.InstantiateElement(SpawnEffect, cachedTransform.position.SetZ(0f), null);

        // Index is copied because Activate increments it right after this call, before the delayed
        // action runs.
        int i = index;
        InvokeAction(() =>
        {
            TileMapPoolBehaviourBase tmpb;
            if ((tmpb = TargetObjects[i].GetComponent<TileMapPoolBehaviourBase>()))
            {
                tmpb.ShowObject();
            }
            else
            {
                TargetObjects[i].SetActive(true);
            }
        }, VisiblityDelay);
    }
}
