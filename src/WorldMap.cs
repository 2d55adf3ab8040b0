/*
 * Controls the world map scene: Awake sets the static instance and event system and logs the
 * screen, and Start plays the map music. SelectLevel accepts one click per scene, zooms the camera
 * to the element, stores its field for LevelSelector and loads that scene.
 */
using UnityEngine;

public class WorldMap : MonoBehaviour
{
    public static WorldMap instance;

    bool Clicked;

	public WorldMapStarGUI Stars;

    void Awake()
    {
        instance = this;

		SharedEventSystem.Init ();
        Analytics.LogScreen(typeof(WorldMap).ToString());
    }

	void Start()
	{
		AudioManager.Assets_Sounds_Music_Map_BrisaBex_MapMusic_wav.Play();
		MusicManager.PlayAmbient(TileMapStates.BestField, TileMapStates.BestLevel);
	}

    public static void SelectLevel(WorldMapElement wme)
    {
        if (instance.Clicked || string.IsNullOrEmpty(wme.LevelName)) return;//check if in arealdy clicked a level

        instance.Clicked = true;

        WorldMapCamera.ZoomeIn(wme.transform.position, 1, 2);

        LevelSelector.FieldType = wme.Field;
        
        GameManager.LoadLevel("LevelSelector", 1.5f, "Loading");
    }

    public void OnBackButton()
    {
        GameManager.LoadLevel("MainMenu", 0);
    }
}
