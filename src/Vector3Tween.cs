/*
 * Moves a Vector3 from one endpoint to another with smoothstep easing and passes each intermediate
 * value to a callback. Start creates the runner if needed, then hands it the tween.
 */
using System;
using UnityEngine;

public struct Vector3Tween : ITweenValue
{
	private float m_Duration;
	private bool m_IgnoreTimeScale;

	public float duration    { get { return m_Duration; } set { m_Duration = value; } }

	public Vector3 fromTarget;
	public Vector3 toTarget;
	private Vector3 current;
	
	public bool ignoreTimeScale { get { return m_IgnoreTimeScale; } set { m_IgnoreTimeScale = value; } }
	
	private System.Action<Vector3> action;

	public void TweenValue(float floatPercentage)
	{
		if (!ValidTarget()) {
			return;
		}

		// SmoothStep clamps the fraction to 0..1 and eases it, e.g. 0.25 becomes 0.15625, so
		// motion starts and ends slowly.
		current = Vector3.Lerp(fromTarget, toTarget, Mathf.SmoothStep(0.0f, 1.0f, floatPercentage));

		if (action != null)
		{
			action(current);
		}
	}

	public bool ValidTarget()
	{
		return true;
	}

	public void Finished()
	{
		
	}

	public static void Start(RalroRoBehaviour mono, ref TweenRunner<Vector3Tween> tweenRunner, System.Action<Vector3> action, Vector3 from, Vector3 to, float duration = 1f)
	{
		// Through ref, a runner created here stays with the caller for reuse.
		if (tweenRunner == null)
			tweenRunner = new TweenRunner<Vector3Tween>();
		Vector3Tween tweenInfo = new Vector3Tween();
		tweenInfo.fromTarget = from;
		tweenInfo.toTarget = to;

		tweenInfo.action = action;
		tweenInfo.duration = duration;
		// Set to true whatever the caller wants.
		tweenInfo.ignoreTimeScale = true;
		tweenRunner.Init(mono);
		tweenRunner.StartTween(tweenInfo);
	}
}
