/*
 * Marks one level button as locked or open from its tile map state and shows either its lock or
 * its score display. Clicks go to LevelSelector.SelectLevel, or play a fail sound when the level
 * is locked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelSelectorElement : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{


	public int ID;
	bool locked;

	public void OnPointerDown (PointerEventData eventData)
	{
		DescriptionGUI.TryToOpen (eventData, TileMapStates.GetTileMapState (LevelSelector.FieldType, ID));
	}

	void Start ()
	{
		// The ID comes from the object name, made zero-based: "Level3" gives 2, and a name without
		// a number leaves 0 and so gives -1.
		int.TryParse (name.Replace ("Level", string.Empty), out ID);
		--ID;
		locked = !TileMapStates.GetTileMapState (LevelSelector.FieldType, ID).Available;

		transform.FindChild ("Lock").gameObject.SetActive (locked);

		var scores = GetComponentInChildren<LevelSelectorScores> ();
		if (scores) {
			scores.gameObject.SetActive (!locked);
			if (!locked) {
				scores.SetUp (TileMapStates.GetTileMapState (LevelSelector.FieldType, ID));
			}
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (!locked) {
			LevelSelector.SelectLevel (this);
		} else {
			AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_UI_Pickup_Fail_01_wav.Play ();
		}
	}
}
