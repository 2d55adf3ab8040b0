/*
 * Logs a fixed message every half second from 0.1 s on and starts LogManagerGUI capturing.
 */
using UnityEngine;

public class EventTriggerTest : MonoBehaviour
{
    private EventManager eventManager;

    public EventManager EventManager
    {
        get
        {
            // Looks up the sibling EventManager on first read and caches it; a null result is
            // looked up again next time.
            if (eventManager == null)
            {
                eventManager = GetComponent<EventManager>();
            }

            return eventManager;
        }
    }

    public void Start()
    {
        InvokeRepeating("Log", 0.1f, 0.5f);

        LogManagerGUI.StartCapturing();
    }

    public void Log()
    {
        Debug.Log("asodf");
    }
}
