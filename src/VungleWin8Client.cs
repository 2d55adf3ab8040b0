/*
 * No-op Vungle client: Show does nothing and both checks always return false.
 */
using RalroRo.Advertise.Interfaces;
using UnityEngine;

public class VungleWin8Client : IVungleFactory
{
    public void Show()
    {
        
    }

    public bool IsAvailable()
    {
        return false;
    }

    public bool CheckReward()
    {
        return false;
    }
}
