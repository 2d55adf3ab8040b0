/*
 * Connects the boss to its Animation component: it plays named clips, queues the "fly1" loop after
 * the one-shot clips, and passes Throw on to the boss so pumpkins spawn from the animation side.
 */
using UnityEngine;

public class BrunhildeAnimationController : MonoBehaviour
{
    public Brunhilde Brunhilde;

    public void Throw()
    {
        Brunhilde.Throw();
    }

    public void StartThrow()
    {
        GetComponent<Animation>().Play("Brunhilde_Throw");
        GetComponent<Animation>().PlayQueued("fly1");
    }

    public void Fly()
    {
        GetComponent<Animation>().Play("fly1");
    }

    public void Laugh()
    {
        GetComponent<Animation>().Play("fly2");
        GetComponent<Animation>().PlayQueued("fly1");
    }

    public void Pain()
    {
        GetComponent<Animation>().Play("pain");
        // Cross-fades back to flying instead of cutting.
        GetComponent<Animation>().CrossFadeQueued("fly1");
    }

    public void Spin()
    {
        GetComponent<Animation>().Play("spin");
    }
}
