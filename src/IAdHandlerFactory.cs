/*
 * Ad handler interface: an awake hook taking a GameObject, layout-based init, show and hide.
 */
using UnityEngine;

public interface IAdHandlerFactory
{

    void OnAwake(GameObject gameObject);

    void Init(AdHandler.LayoutEnum layout);
    void Show();
    void Hide();
}
