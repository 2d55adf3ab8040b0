/*
 * Empty click and enter handlers; a click handled here no longer travels up to handlers on parent
 * objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerClickBlocker : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler {

	public void OnPointerClick (PointerEventData eventData) {
		
	}
	public void OnPointerEnter (PointerEventData eventData) {
	}
}
