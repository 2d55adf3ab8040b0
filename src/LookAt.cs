/*
 * Turns this object's cached transform to face LookAtTransform in a loop that a coroutine runs
 * while the component is enabled, passing Direction as the up vector. The FixedUpdate flag picks
 * whether each step runs after a physics step or at the end of a rendered frame.
 */
using UnityEngine;
using System.Collections;

public class LookAt : RalroRoBehaviour {

    public Transform LookAtTransform;
    public Vector3 Direction = Vector3.up;
    public bool FixedUpdate;
    IEnumerator FixedUpdateEnumerator;
    IEnumerator UpdateEnumerator;

    public void OnEnable() {
        // FixedUpdate is read only here, so changing it while enabled takes effect at the next
        // enable.
        if (FixedUpdate) {
            FixedUpdateEnumerator = InvokeAtFixedUpdate();
            StartCoroutine(FixedUpdateEnumerator);
        } else {
            UpdateEnumerator = InvokeAtUpdate();
            StartCoroutine(UpdateEnumerator);
        }
    }

    public void OnDisable() {
        // Both enumerators are checked because either may have been started by an earlier enable.
        if (FixedUpdateEnumerator != null) {
            StopCoroutine(FixedUpdateEnumerator);
        }
        if (UpdateEnumerator != null) {
            StopCoroutine(UpdateEnumerator);
        }
    }

    IEnumerator InvokeAtFixedUpdate() {
        while (true) {
            cachedTransform.LookAt(LookAtTransform, Direction);
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator InvokeAtUpdate() {
        while (true) {
            cachedTransform.LookAt(LookAtTransform, Direction);
            yield return new WaitForEndOfFrame();
        }
    }
}
