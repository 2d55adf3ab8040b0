/*
 * Compares FixedUpdate with a coroutine resumed after each physics step. FixedUpdate starts
 * FixedUpdateFunction when the public fixedUpdateAllowed flag turns on, keeping the last step's
 * value in the private copy; the coroutine ends itself once the flag turns off.
 */
using UnityEngine;
using System.Collections;

public class UpdateTest : MonoBehaviour
{
    public bool UpdateAllowed;

    private bool updateAllowed;

    public bool fixedUpdateAllowed;

    private bool fixedupdateAllowed;

    private IEnumerator UpdateFunction()
    {
        while (UpdateAllowed)
        {
            Debug.Log("UpdateFunction");

            yield return new WaitForEndOfFrame();
        }
    }

    void FixedUpdate()
    {
        // Starts the coroutine only on the step where the flag goes from false to true, so a flag
        // that stays on does not start more loops.
        if (!fixedupdateAllowed && fixedUpdateAllowed)
            StartCoroutine(FixedUpdateFunction());

        Debug.Log("FixedUpdate");
        fixedupdateAllowed = fixedUpdateAllowed;
    }

    private IEnumerator FixedUpdateFunction()
    {
        while (fixedUpdateAllowed)
        {
            Debug.Log("FixedUpdateFunction");

            yield return new WaitForFixedUpdate();
        }
    }
}
