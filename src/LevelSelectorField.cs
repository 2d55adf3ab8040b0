/*
 * Carries the title key that LevelSelector reads from each spawned field prefab.
 */
using UnityEngine;

public class LevelSelectorField : MonoBehaviour {

	public LanguageKey TitleText;
}
