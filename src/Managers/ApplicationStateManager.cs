/*
 * A persistent MonoBehaviour that runs the start-up sequence, then loads scene 1, and forwards
 * quit and pause events.
 */
using UnityEngine;

namespace Managers
{
    public class ApplicationStateManager : MonoBehaviour
    {
		// Use this for initialization
		void Start ()
        {
            DontDestroyOnLoad(this);
            
            Application.targetFrameRate = 60;

            ApplicationStateHandler.OnStart();


            // This runs only after OnStart returns.
            GameManager.LoadLevelImmediately(1);
		}

        void OnApplicationQuit()
        {
            ApplicationStateHandler.OnApplicationQuit();
        }

        void OnApplicationPause(bool paused)
        {
            ApplicationStateHandler.OnApplicationPause(paused);
        }
    }
}
