/*
 * Hides or disables a control button while any named caller has disabled it, so separate callers
 * don't undo each other's requests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlButton : RalroRoBehaviour
{
	public string KeyCodeMap;

	public Text KeyCode;

	public Button Button;

	[HideInInspector]
	public bool showKeyCode;

	public TweenRunner<ActionTween> currentTween = new TweenRunner<ActionTween>
	{
		continuous = false
	};

	/// <summary>
	/// This is a set, so disabling twice under one name needs only one Enable, and Enable with an
	/// unknown name changes nothing.
	/// </summary>
	private HashSet<string> disabledBy = new HashSet<string>();

	public void Disable(string name)
	{
		disabledBy.Add(name);
		Refresh();
	}

	public void Enable(string name)
	{
		disabledBy.Remove(name);
		Refresh();
	}

	public void Clear()
	{
		disabledBy.Clear();
		Refresh();
	}

	public void Refresh()
	{
		if ((bool)GetComponent<HerpElement>())
		{
			if (disabledBy.Count != 0)
			{
				GetComponent<HerpElement>().hide();
			}
			else
			{
				GetComponent<HerpElement>().show();
			}
		}
		else
		{
			Button.targetGraphic.enabled = (disabledBy.Count == 0);
		}
		KeyCode.enabled = false;
	}
}
