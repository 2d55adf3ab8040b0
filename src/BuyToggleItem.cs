/*
 * A Toggle that, after the normal click handling, also raises the click event, but only while it
 * is interactable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuyToggleItem : Toggle
{
	public UnityEvent click;

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);

		if (IsInteractable())
			click.Invoke();
	}
}
