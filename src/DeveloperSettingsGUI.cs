/*
 * Rebinds three developer keys through ControlSettingsGUI.WaitForKey and offers two save-data
 * actions: unlocking all content and wiping saved progress. The labels show raw KeyCode names,
 * without the spacing that ControlSettingsGUI adds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeveloperSettingsGUI : MonoBehaviour
{
	public Button LogButton;
	public Button MapSettingsButton;
	public Button HideGUIButton;

	public void OnEnable()
	{
		Refresh();
		// Listeners are cleared first so that re-enabling the panel does not add duplicate click
		// handlers.
		LogButton.onClick.RemoveAllListeners();
		MapSettingsButton.onClick.RemoveAllListeners();
		HideGUIButton.onClick.RemoveAllListeners();
		LogButton.onClick.AddListener(OnLogButton);
		MapSettingsButton.onClick.AddListener(OnMapSettingsButton);
		HideGUIButton.onClick.AddListener(OnHideGUIButton);
	}

	private void Refresh()
	{
		LogButton.GetComponentInChildren<Text>().text = UserData.GetKey("showlog").ToString();
		MapSettingsButton.GetComponentInChildren<Text>().text = UserData.GetKey("mapsettings").ToString();
		HideGUIButton.GetComponentInChildren<Text>().text = UserData.GetKey("hidegui").ToString();
	}

	private void OnLogButton()
	{
		StartCoroutine(ControlSettingsGUI.WaitForKey(LogButton, (key) =>
		{
			UserData.SetKey("showlog", key);
			Refresh();
		}, () =>
		{
			Refresh();
		}));
	}

	private void OnMapSettingsButton()
	{
		StartCoroutine(ControlSettingsGUI.WaitForKey(MapSettingsButton, (key) =>
		{
			UserData.SetKey("mapsettings", key);
			Refresh();
		}, () =>
		{
			Refresh();
		}));
	}

	private void OnHideGUIButton()
	{
		StartCoroutine(ControlSettingsGUI.WaitForKey(HideGUIButton, (key) =>
		{
			UserData.SetKey("hidegui", key);
			Refresh();
		}, () =>
		{
			Refresh();
		}));
	}

	public void OnUnlock()
	{
		TileMapStates.UnlockAllLevels();
		foreach (CutScene scene in Cutscenes.Instance.Scenes)
		{
			// Each cutscene is marked seen by its name key before one save at the end.
			BrisabexData.Instance.SeenCutScenes.Add(scene.Name.Key);
		}
		StorageManager.Save<BrisabexData>(true);
	}

	public void OnReset()
	{
		Debug.Log("onReset");
		// Clears BrisabexData and writes all stores. It then loads the Logo level so the game
		// restarts on the cleared data.
		StorageManager.Clear<BrisabexData>();
		StorageManager.SaveAll();
		GameManager.LoadLevel("Logo", 0f, "Loading", null);
	}
}
