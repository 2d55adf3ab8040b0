/*
 * Forwards the front and back horse-step calls to the Player singleton.
 */
using UnityEngine;

public class PlayerAnimationEvent : MonoBehaviour {

    void FrontHorseStep()
    {
        Player.Instance.FrontHorseStep();
    }
    void BackHorseStep()
    { 
        Player.Instance.BackHorseStep();
    }
}
