/*
 * MonoBehaviour with the four ad-handler methods and matching signatures, each of which only
 * writes a console line; it isn't declared as an IAdHandlerFactory.
 */
using UnityEngine;

public class AdHandlerWin8Client : MonoBehaviour
{
    public void OnAwake(GameObject gameObject)
    {
        Debug.Log("AdHandlerDummyClient OnAwake");
    }

    public void Init(AdHandler.LayoutEnum layout)
    {
        Debug.Log("AdHandlerDummyClient Init");
    }

    public void Show()
    {
        Debug.Log("AdHandlerDummyClient Show");
    }

    public void Hide()
    {
        Debug.Log("AdHandlerDummyClient Hide");
    }
}
