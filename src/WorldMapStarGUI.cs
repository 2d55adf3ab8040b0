/*
 * Shows or hides the star panel's four parts; Locked shows the lock only while visible, so set
 * Visible first.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapStarGUI : MonoBehaviour
{
	public Image Panel;
	public Image Lock;
	public Image Star;
	public Text Text;

	private bool visible = false;

	public bool Visible
	{
		set {
			Panel.gameObject.SetActive(value);
			Lock.gameObject.SetActive(value);
			Text.gameObject.SetActive(value);
			Star.gameObject.SetActive(value);
			visible = value;
		}
		get {
			return visible;
		}
	}

	public bool Locked
	{
		set {
			// Hiding the lock never changes the Visible state.
			Lock.gameObject.SetActive(Visible && value);
		}
	}
}
