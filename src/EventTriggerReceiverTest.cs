/*
 * Gives event triggers ReScale overloads that set a uniform local scale, some also renaming the
 * transform; the two-argument overloads differ only in parameter order.
 */
using UnityEngine;

public class EventTriggerReceiverTest : RalroRoBehaviour
{
    public EventTriggerReceiverTest()
    {

    }

    public void ReScale(float f)
    {
        transform.localScale = new Vector3(f, f, f);
    }

    public void ReScale(float f, string name)
    {
        transform.localScale = new Vector3(f, f, f);

        // A null name keeps the current name, unlike ReScaleAndRename, which always assigns it.
        if (name != null)
            transform.name = name;
    }

    public void ReScale(string name, float f)
    {
        transform.localScale = new Vector3(f, f, f);

        if (name != null)
            transform.name = name;
    }

    public void ReScaleAndRename(float f, string s)
    {
        transform.localScale = new Vector3(f, f, f);

        transform.name = s;
    }
}
