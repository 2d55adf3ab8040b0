/*
 * Sets a level's reward icons from its TileMapState: three star sprites, plus chest, bugaboo and
 * medal sprites when those children exist.
 */
using UnityEngine;

public class LevelSelectorScores : MonoBehaviour {



	private SpriteRenderer[] spriteRenderes;
	public SpriteRenderer[] SpriteRenderes {
		get {
			if (spriteRenderes == null) {
				spriteRenderes = GetComponentsInChildren<SpriteRenderer> ();
			}
			return spriteRenderes;
		}
	}
	
	public void SetUp (TileMapState state)
	{
		// GlobalSprites holds on/off pairs: index 0 for stars, 1 for the bugaboo and 2 for the
		// chest. The medal uses the current field's collectible pair instead.
		var boolBoxes = Collectibles.Instance.GlobalSprites;
		var collectible = Collectibles.Instance.CollectibleList [(int)LevelSelector.FieldType];

		transform.FindChild ("Star1").GetComponent<SpriteRenderer> ().sprite = state.Completed (MapRewardSettingEnum.Star1) ? boolBoxes [0].On : boolBoxes [0].Off;
		transform.FindChild ("Star2").GetComponent<SpriteRenderer> ().sprite = state.Completed (MapRewardSettingEnum.Star2) ? boolBoxes [0].On : boolBoxes [0].Off;
		transform.FindChild ("Star3").GetComponent<SpriteRenderer> ().sprite = state.Completed (MapRewardSettingEnum.Star3) ? boolBoxes [0].On : boolBoxes [0].Off;

		Transform tr;
		if ((tr = transform.FindChild ("Chest"))) {
			tr.GetComponent<SpriteRenderer> ().sprite = state.Completed (MapRewardSettingEnum.Chest) ? boolBoxes [2].On : boolBoxes [2].Off;
		}
		if ((tr = transform.FindChild ("Bugaboo"))) {
			tr.GetComponent<SpriteRenderer> ().sprite = state.Completed (MapRewardSettingEnum.Bugaboo) ? boolBoxes [1].On : boolBoxes [1].Off;
		}
		if ((tr = transform.FindChild ("Medal"))) {
			// The medal shows as earned only when exactly 3 collectibles were gathered.
			tr.GetComponent<SpriteRenderer> ().sprite = state.CollectibleCount == 3 ? collectible.On : collectible.Off;
		}
	}
}
