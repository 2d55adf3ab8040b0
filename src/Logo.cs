/*
 * Plays the splash sequence while scene index 2 loads in the background, holding its activation
 * until both logos have faded in and out. A third material fades in at the start and fades out
 * alongside the second logo.
 */
using UnityEngine;
using System.Collections;

public class Logo : MonoBehaviour {
	
	AsyncOperation async;
	public Material cyriTiaLogoRenderer, soulLogoRenderer, obdaroRenderer;

	public void Start(){
		async = Application.LoadLevelAsync (2);
		StartCoroutine (LoadLevel (soulLogoRenderer, cyriTiaLogoRenderer));
	}

	IEnumerator LoadLevel (Material firstMat, Material secondMat)
	{
		async.allowSceneActivation = false;

		firstMat.color = new Color(0, 0, 0, 0);
		secondMat.color = new Color(0, 0, 0, 0);
		obdaroRenderer.color = new Color (0, 0, 0, 0);
		StartCoroutine (FadeIn (obdaroRenderer));

		yield return StartCoroutine(FadeIn(firstMat));
		yield return new WaitForSeconds(1);
		yield return StartCoroutine(FadeOut(firstMat));
		yield return StartCoroutine(FadeIn(secondMat));
		yield return new WaitForSeconds(1);
		StartCoroutine (FadeOut (obdaroRenderer));
		yield return StartCoroutine(FadeOut(secondMat));
		async.allowSceneActivation = true;
	}
	/// <summary>
	/// Each fade lasts about one second, since t moves by frame time between 0 and 1, and it ramps
	/// colour and alpha together from transparent black to opaque white. The final assignment
	/// removes any overshoot from the last frame.
	/// </summary>
	IEnumerator FadeIn(Material mat){
		mat.color = new Color(0, 0, 0, 0);
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime;
			mat.color = new Color(t, t, t, t);
			yield return null;
		}
		mat.color = new Color(1, 1, 1, 1);
	}
	IEnumerator FadeOut(Material mat){
		mat.color = new Color(1, 1, 1, 1);
		float t = 1;
		while (t > 0) {
			t -= Time.deltaTime;
			mat.color = new Color(t, t, t, t);
			yield return null;
		}
		mat.color = new Color (0, 0, 0, 0);
	}
}
