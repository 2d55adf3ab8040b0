/*
 * Routes scene changes through an optional cutscene. LoadLevel records the target in NextLevelName
 * and loads the CutScene scene instead when Cutscenes reports one, meaning an index other than -1.
 * NextScene later continues to the target, or to a scene that the cutscene overrides.
 */
using UnityEngine;

public static class SceneManager {
	public static string NextLevelName;
	public static int CutSceneIndex;

	public static bool ForceNextLevel;
	public static void LoadLevel(string levelName, bool isEligibleForCutscene = true){
		NextLevelName = levelName;
		ChangeScene (isEligibleForCutscene);
	}
	public static void ChangeScene (bool isEligibleForCutscene = true)
	{
		string nextScene;
		if (isEligibleForCutscene) {
			CutSceneIndex = Cutscenes.GetNeedToShowCutScene (NextLevelName);
			nextScene = CutSceneIndex != -1 ? "CutScene" : NextLevelName;
		} else {
			nextScene = NextLevelName;
		}
		GameManager.LoadLevel (nextScene);
	}

	/// <summary>
	/// ForceNextLevel makes the following NextScene go to nextLevel even if the cutscene defines an
	/// override, and NextScene clears the flag again.
	/// </summary>
	public static void ShowCutScene(int i, string nextLevel){
		CutSceneIndex = i;
		NextLevelName = nextLevel;
		ForceNextLevel = true;
		GameManager.LoadLevel ("CutScene");
	}

	public static void NextScene(){
		CutScene cs = Cutscenes.Instance.Scenes [CutSceneIndex];
		Debug.Log (NextLevelName + " " + CutSceneIndex);
		if (ForceNextLevel || !cs.Dependency.OverrideNextScene) {
			GameManager.LoadLevel (NextLevelName);
		} else {
			// A Level1 override also sets which field and level it opens.
			if(cs.Dependency.OverridedSceneName == "Level1"){
				UserData.SelectedField = cs.Dependency.OverridedField;
				UserData.SelectedLevel = cs.Dependency.OverridedLevel;
			}
			GameManager.LoadLevel (cs.Dependency.OverridedSceneName);
		}
		ForceNextLevel = false;
	}
}
