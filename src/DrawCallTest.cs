/*
 * Compares two ways of making a fish follow a target's height. In step mode the target runs along
 * x while the fish's height is smoothstepped from its start height toward the target's by how far
 * the target has travelled. Otherwise the fish smooth-damps toward seven units above the target.
 * Awake records the start positions that Test restores.
 */
using UnityEngine;

public class DrawCallTest : MonoBehaviour
{
    public GameObject[] gos;
    public GameObject fish;
    public GameObject target;

    public int test;

    private Vector3 startPosFish;
    private Vector3 startPosTarget;
    private Vector3 currentPosFish;

    private float yVelocity;

    public bool Step;

    private float distance;

    public float runspeed;

    public float smoothTime = 0.3f;

    public void Test()
    {
        fish.transform.position = startPosFish;
        currentPosFish = startPosFish;

        target.transform.position = startPosTarget;

        distance = startPosFish.x - startPosTarget.x;

        // Clears SmoothDamp's carried velocity so the damped mode restarts from rest.
        yVelocity = 0f;
    }

    public void FixedUpdate()
    {
        if (Step)
        {
            // Fish x never changes here, so the fraction reduces to target travel over distance;
            // e.g. distance 10 and target moved 5 gives 0.5. SmoothStep clamps it to 0..1.
            Vector3Extension.SetYLocal(ref currentPosFish, Mathf.SmoothStep(startPosFish.y, target.transform.position.y, (target.transform.position.x - currentPosFish.x + distance) / distance));
            fish.transform.position = currentPosFish;

            target.transform.position = target.transform.position.AddX(runspeed * Time.deltaTime);
        }
        else
        {
            fish.transform.position = fish.transform.position.SetY(Mathf.SmoothDamp(fish.transform.position.y, target.transform.position.y + 7, ref yVelocity, smoothTime));
        }
    }

    void Awake()
    {
        startPosFish = fish.transform.position;
        startPosTarget = target.transform.position;
    }
}
