/*
 * Animates the big lock icon with chained coroutines: it pops in over about 0.2 s, holds for a
 * second, then shrinks and disables.
 */
using UnityEngine;
using System.Collections;
using RalroRo.Helpers;
using UnityEngine.UI;

public class WorldMapElementGUI : MonoBehaviour
{
	public WorldMapStarGUI StarsGUI;
	public Image Lock;
	public Text Label;

	Coroutine currentCoroutine;

	public void ShowBigLock()
	{
		// Stopping the running show or hide coroutine lets repeated clicks restart the pop from
		// zero scale.
		if(currentCoroutine != null) {
			StopCoroutine(currentCoroutine);
		}
		currentCoroutine = StartCoroutine(ShowEnumerator());
		AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_UI_Pickup_Fail_01_wav.Play();
	}

	IEnumerator ShowEnumerator()
	{
		Lock.enabled = true;
		float t = 0;
		float herp = 0;
		Vector3 scale = Vector3.zero;
		while(t < 1) {
			// t rises by 5 per second, so the growth takes about 0.2 s.
			t += Time.deltaTime * 5;
			herp = MathfHelper.Herp(0, 1, t, 0.2f);
			scale.x = herp;
			scale.y = herp;
			scale.z = herp;
			Lock.transform.localScale = scale;
			yield return null;
		}
		// The handle now points at the hide coroutine, so ShowBigLock can still stop it.
		currentCoroutine = StartCoroutine(HideEnumerator());
	}

	IEnumerator HideEnumerator()
	{
		yield return new WaitForSeconds(1f);
		float t = 1;
		float herp = 1;
		Vector3 scale = Vector3.one;
		while(t > 0) {
			t -= Time.deltaTime * 5;
			herp = MathfHelper.Herp(0, 1, t, 0.2f);
			scale.x = herp;
			scale.y = herp;
			scale.z = herp;
			Lock.transform.localScale = scale;
			yield return null;
		}
		Lock.enabled = false;
		currentCoroutine = null;
	}
}
