/*
 * Fades a sprite by its depth distance from the main camera. Alpha is set once in Awake. It is
 * then recomputed every frame only between the camera's start-changing and stop-changing events,
 * if the camera has an ICameraChange component.
 */
using UnityEngine;
using System.Collections;

public class FogControl : RalroRoBehaviour
{
	private IEnumerator Refresh;
	public bool IsOn;
	public float TargetZ;

	void Awake()
	{
		RecalculateFog ();

		var camChange = Camera.main.gameObject.GetComponent<ICameraChange> ();
		if (camChange != null) {
			camChange.OnStartChanging += camChange_OnStartChanging;
			camChange.OnStopChanging += camChange_OnStopChanging;
		}
	}

	void camChange_OnStartChanging ()
	{
		IsOn = true;
		Refresh = RefreshBillBoardEnumerator();
		StartCoroutine (Refresh);
	}

	void camChange_OnStopChanging ()
	{
		IsOn = false;
		// The stop event can arrive before any start event, and then no coroutine exists yet.
		if(Refresh != null)
			StopCoroutine (Refresh);
	}

	void RecalculateFog()
	{
		// Alpha is the object's z distance from the camera divided by TargetZ's distance from the
		// camera, clamped to 0..1. With the camera at z -10, the object at 0 and TargetZ 10, alpha
		// is 10/20 = 0.5.
		GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color.SetAlpha(Mathf.Clamp01(
			Mathf.Abs(transform.position.z - Camera.main.transform.position.z) / Mathf.Abs(TargetZ - Camera.main.transform.position.z)));
	}

	IEnumerator RefreshBillBoardEnumerator()
	{
		while(true)
		{
			RecalculateFog();
			yield return null;
		}
	}
}
