/*
 * Binds the sound and invert-control toggles to stored settings, and opens the credits cutscene or
 * an external soundtrack page.
 */
using UnityEngine;
using UnityEngine.UI;


public class GeneralSettingsGUI : MonoBehaviour
{
	public Toggle WarningFlagsToggle;
	public Toggle SoundToggle;
	public Toggle InvertControl;

	private void OnEnable()
	{
		SoundToggle.isOn = BrisabexData.Instance.SoundOn;
		SoundToggle.onValueChanged.RemoveAllListeners();
		SoundToggle.onValueChanged.AddListener(OnSoundToggle);
		InvertControl.isOn = UserData.InvertControl;
		InvertControl.onValueChanged.RemoveAllListeners();
		InvertControl.onValueChanged.AddListener(OnInvertControlChanged);
	}

	public void OnSoundToggle(bool toggle)
	{
		// One toggle drives both the music and sound flags, which UserData.ApplySoundSettings then
		// applies.
		BrisabexData.Instance.MusicOn = toggle;
		BrisabexData.Instance.SoundOn = toggle;
		UserData.ApplySoundSettings();
	}

	private void OnInvertControlChanged(bool value)
	{
		UserData.InvertControl = value;
	}

	public void OnCreditsButton(bool value)
	{
		BasePergamenGUI<SettingsGUI>.Hide(false, false, () =>
				{
					// Runs after the settings panel has hidden, and plays the first scene flagged
					// Credits.
					SceneManager.ShowCutScene(Cutscenes.Instance.Scenes.FindIndex(t => t.Credits), "MainMenu");
				});
	}

	public void OnSongs()
	{
		Application.OpenURL("https://songs.example/artist/soundtrack");
	}
}
