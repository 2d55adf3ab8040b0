/*
 * Runs a sequence of tutorials by tying tile-map phase changes to the Hint overlay. When a phase
 * change stays in group 0 and no hint is open, StartTutorial locks attack and jump and, after a
 * short wait, opens the current tutorial. When the hint starts to close, the map moves to
 * nextPhaseIndex and the tutorial's button limits apply. A negative index from OnNextPhase counts
 * as success, while player death or showing the same tutorial again counts as failure.
 */
using UnityEngine;
using System.Collections;
using System;

public class HintControl : MonoBehaviour
{
	public const float WaitBeforeFirstTutorial = 2;
	public const float WaitBeforeTutorial = 1;
	/// <summary>
	/// nextPhaseIndex starts here and CurrentTutorialIndex starts at 0, and both advance together,
	/// so they stay 4 apart: after two successes they are 6 and 2.
	/// </summary>
	const int startIndex = 4;

	public int tries;
	public int testScene;

	private int nextPhaseIndex;
	private TileMap map;
    private int LastTutorialIndex = -1;
    private int CurrentTutorialIndex;
	
	int getStartIndex
	{
		get
		{
			return startIndex;
		}
	}
	
	private bool tutorialOpen;
	
	void Awake()
	{
		nextPhaseIndex = getStartIndex;

		GameControl.Instance.LevelReset += LevelReset;
		Hint.Instance.OnPaperClosed += OnPaperClosed;
		Hint.Instance.OnPaperStartedToOpen += OnPaperStartedToOpen;
		Hint.Instance.OnPaperStartedToClosed += OnPaperStartedToClosed;

		map = GameObject.FindObjectOfType<TileMap>();
		map.Activator.OnNextPhase += OnNextPhase;
		map.Activator.OnPhaseChanged += OnPhaseChanged;

        CurrentTutorialIndex = nextPhaseIndex - startIndex;
	}

	void Start()
	{
		// Requires an element with this name in the current map; removing it from both interacted
		// lists makes it count as not yet interacted.
		var go = GameControl.CurrentMap.Elements.Find(p => p.Name == "Bugaboo_Collectible");
		GameControl.CurrentLevelState.InteractedObjectsName.Remove(go.Name);
		GameControl.CurrentLevelState.InteractedObjectsUUID.Remove(go.UUID);

		Player.Instance.OnPlayerDie += OnPlayerDie;
	}

	void LevelReset()
	{
		ControllGUI.Instance.AttackButton.Enable("Hint");
		ControllGUI.Instance.JumpButton.Enable("Hint");
	}

	void DisableControl()
	{
		ControllGUI.Instance.AttackButton.Disable("Hint");
		ControllGUI.Instance.JumpButton.Disable("Hint");
	}

	void OnTutorialStart()
	{
		map.Activator.processedPhaseFrontLateActivateElements.Clear();

		ControllGUI.Instance.AttackButton.Enable("Hint");
		ControllGUI.Instance.JumpButton.Enable("Hint");

		if (Tutorials.Instance.Elements[CurrentTutorialIndex].DisableAttack)
		{
			ControllGUI.Instance.AttackButton.Disable("Hint");
		}

		if (Tutorials.Instance.Elements[CurrentTutorialIndex].DisableJump)
		{
			ControllGUI.Instance.JumpButton.Disable("Hint");
		}
	}

	IEnumerator StartTutorial()
	{
		DisableControl();
        tries++;
        tutorialOpen = true;

		// Showing the same tutorial again without a death in between counts as a failure.
		if (LastTutorialIndex == CurrentTutorialIndex)
		{
			OnTutorialFail();
		}

        yield return new WaitForSeconds(nextPhaseIndex == startIndex ? WaitBeforeFirstTutorial : WaitBeforeTutorial);
		Hint.OpenPaper(Tutorials.Instance.Elements[CurrentTutorialIndex]);
        LastTutorialIndex = CurrentTutorialIndex;
    }

    void OnPaperClosed()
    {
        tries++;
        tutorialOpen = false;
    }

    void OnPaperStartedToOpen()
    {
        MainCamera.CameraMode = MainCamera.CameraModeEnum.Left;
        Equipment.StopCurrentItemTimer();
    }

    void OnPaperStartedToClosed()
    {
        MainCamera.CameraMode = MainCamera.CameraModeEnum.Left;
        map.NextPhase(nextPhaseIndex);

        OnTutorialStart();
    }

	void OnDestroy()
	{
		if(!Hint.Disposed)
		{
			Hint.Instance.OnPaperClosed -= OnPaperClosed;

			if(map)
			{
				map.Activator.OnNextPhase -= OnNextPhase;
				map.Activator.OnPhaseChanged -= OnPhaseChanged;
			}
		}

        if (!Player.Disposed)
        {
            Player.Instance.OnPlayerDie -= OnPlayerDie;
        }
	}

    void OnPhaseChanged(int previousIndex, int phaseIndex, Phase phase)
    {
        // Both the new phase and the previously seen phase must be in group 0; the first change
        // after load never qualifies because prevPhase is still null.
        bool go = phase.GroupIndex == 0 && prevPhase != null && prevPhase.GroupIndex == 0 && !tutorialOpen;

        if (go && GameControl.GameStarted)
        {
            StartCoroutine(StartTutorial());
            tries++;
        }

        prevPhase = phase;
    }

    private Phase prevPhase;

    public void OnNextPhase(int phaseIndex)
    {
        if (phaseIndex < 0)
        {
            OnTutorialSuccess();
        }
    }

    void OnPlayerDie()
    {
        OnTutorialFail();
    }

    void OnTutorialFail()
    {
        Debug.Log("OnTutorialFail");

		AudioManager.Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_CrowdBooing_wav.Play();

        // No tutorial has this index, so the StartTutorial that follows a death does not count a
        // second failure for the same tutorial.
        LastTutorialIndex = -10;
    }

    void OnTutorialSuccess()
    {
        Debug.Log("OnTutorialSuccess");

        nextPhaseIndex++;
        CurrentTutorialIndex++;
        tries = 0;

        FireworksExplosion.Pop(false);
		AudioManager.Assets_Sounds_SoundSFX_Enviroment_Claps_SFX_SmlWin_Wizardx1_wav.Play();
    }
}
