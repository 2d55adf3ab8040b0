/*
 * Interface with a single method returning the AdMob id string.
 */
using UnityEngine;

public interface IAdMobFactory
{
    string GetAdMobId();
}
