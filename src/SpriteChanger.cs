/*
 * Swaps this object's SpriteRenderer sprite for the configured one when Change is called.
 */
using UnityEngine;

public class SpriteChanger : MonoBehaviour {

	public Sprite SpriteToChange;

	public void Change(){
		GetComponent<SpriteRenderer> ().sprite = SpriteToChange;
	}
}
