/*
 * Opens or closes an info panel, sliding its content by moving the pivot and spinning the button.
 * isMoving blocks clicks while a coroutine runs. Each coroutine ends by setting the open state
 * through OnOpenFinished or OnCloseFinished.
 */
using RalroRo.Helpers;
using System.Collections;
using UnityEngine;

public class InfoButtonGUI : MonoBehaviour
{
	private bool isOpen;
	private bool isMoving;
	public RectTransform Content;
	public Transform Button;
	private Vector3 TargetRot;
	private Vector2 cachedPivot;

	public void Awake()
	{
		cachedPivot = new Vector2(.5f, 0f);
		Content.pivot = cachedPivot;
		// 675 degrees is nearly two full turns and ends at the same angle as 315.
		TargetRot = new Vector3(0f, 0f, 675f);
	}

	public void OnButton()
	{
		if (isMoving)
			return;

		if (isOpen)
			Close();
		else
			Open();
	}

	public void Close()
	{
		isMoving = true;
		StartCoroutine(CloseCoroutine());
	}

	public void Open()
	{
		isMoving = true;
		StartCoroutine(OpenCoroutine());
	}

	public void OnCloseFinished()
	{
		isMoving = false;
		isOpen = false;
	}

	public void OnOpenFinished()
	{
		isMoving = false;
		isOpen = true;
	}

	private IEnumerator OpenCoroutine()
	{
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * 1.5f;
			// Pivot and rotation use the same Herp value of t, so the slide and the spin stay in
			// step. At 1.5 per second the animation takes about 0.67 s.
			cachedPivot.y = MathfHelper.Herp(t, 0.2f);
			Content.pivot = cachedPivot;
			Button.transform.rotation = Quaternion.Euler(Vector3.zero.Lerp(TargetRot, MathfHelper.Herp(t, 0.2f)));
			yield return null;
		}
		OnOpenFinished();
	}

	private IEnumerator CloseCoroutine()
	{
		var t = 1f;
		while (t > 0f)
		{
			t -= Time.deltaTime * 1.5f;
			cachedPivot.y = MathfHelper.Herp(t, 0.2f);
			Content.pivot = cachedPivot;
			Button.transform.rotation = Quaternion.Euler(Vector3.zero.Lerp(TargetRot, MathfHelper.Herp(t, 0.2f)));
			yield return null;
		}
		OnCloseFinished();
	}
}
