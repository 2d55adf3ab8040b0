/*
 * Fills the RedLine image by a health fraction clamped to the 0–1 range.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : RalroRoSingleton<BossHealthBar>
{
	public Image RedLine;

	public Image Icon;

	public float Percentage
	{
		set
		{
			value = Mathf.Clamp01(value);
			RedLine.fillAmount = value;
		}
	}
}
