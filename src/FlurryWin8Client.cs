/*
 * No-op Flurry client: logging and showing do nothing, and both checks always return false.
 */
using RalroRo.Advertise.Interfaces;
using UnityEngine;

public class FlurryWin8Client : IFlurryFactory
{
    public void Log(string eventName)
    {

    }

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
