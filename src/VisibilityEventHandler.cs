/*
 * Fetches the EventManager on this object on first access; the flag stops repeated lookups even
 * when none is found.
 */
using UnityEngine;

public class VisibilityEventHandler : MonoBehaviour
{
	private EventManager m_eventManager;
	private bool m_eventManagerIsChecked = false;

	public EventManager EventManager
	{
		get
		{
			if (!m_eventManagerIsChecked && m_eventManager == null)
			{
				m_eventManager = GetComponent<EventManager>();
				m_eventManagerIsChecked = true;
			}
			return m_eventManager;
		}
	}
}
