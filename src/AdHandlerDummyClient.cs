/*
 * IAdHandlerFactory implementation that writes one console line per call and creates or shows no
 * banners.
 */
using UnityEngine;

public class AdHandlerDummyClient : IAdHandlerFactory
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
