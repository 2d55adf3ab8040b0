/*
 * Lets the player rebind six actions by clicking a button and then pressing a key. OnEnable draws
 * the current bindings and wires each button to a handler that starts WaitForKey. On a usable key
 * the handler stores it with UserData.SetKey. On either outcome, Refresh redraws every label from
 * UserData.GetKey. WaitForKey is public and static, and DeveloperSettingsGUI reuses it for its own
 * bindings.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ControlSettingsGUI : MonoBehaviour
{
	public Button AttackButton;
	public Button JumpButton;
	public Button LeftSlotButton;
	public Button RightSlotButton;
	public Button CancelEquipmentButton;
	public Button PauseButton;
	public Button RestoreDefaults;

	public void OnEnable()
	{
		Refresh();
		// Listeners are cleared before they are added. Otherwise enabling the panel again would
		// stack duplicate handlers and start several WaitForKey coroutines per click.
		AttackButton.onClick.RemoveAllListeners();
		JumpButton.onClick.RemoveAllListeners();
		LeftSlotButton.onClick.RemoveAllListeners();
		RightSlotButton.onClick.RemoveAllListeners();
		CancelEquipmentButton.onClick.RemoveAllListeners();
		PauseButton.onClick.RemoveAllListeners();
		RestoreDefaults.onClick.RemoveAllListeners();
		AttackButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnAttackButton));
		JumpButton.onClick.AddListener(OnJumpButton);
		LeftSlotButton.onClick.AddListener(OnLeftSlotButton);
		RightSlotButton.onClick.AddListener(OnRightSlotButton);
		CancelEquipmentButton.onClick.AddListener(OnCancelEquipmentButton);
		PauseButton.onClick.AddListener(OnPauseButton);
		RestoreDefaults.onClick.AddListener(OnRestoreDefaults);
	}

	private void Refresh()
	{
		AttackButton.GetComponentInChildren<Text>().text = UserData.GetKey("attack").ToString().AddSpacesToColumnName();
		JumpButton.GetComponentInChildren<Text>().text = UserData.GetKey("jump").ToString().AddSpacesToColumnName();
		LeftSlotButton.GetComponentInChildren<Text>().text = UserData.GetKey("leftslot").ToString().AddSpacesToColumnName();
		RightSlotButton.GetComponentInChildren<Text>().text = UserData.GetKey("rightslot").ToString().AddSpacesToColumnName();
		CancelEquipmentButton.GetComponentInChildren<Text>().text = UserData.GetKey("cancelequipment").ToString().AddSpacesToColumnName();
		PauseButton.GetComponentInChildren<Text>().text = UserData.GetKey("pause").ToString().AddSpacesToColumnName();
	}

	private void OnAttackButton()
	{
		// The fail callback only redraws, which replaces the "Press a key" prompt with the
		// unchanged binding.
		StartCoroutine(WaitForKey(AttackButton, (key) =>
			{
				UserData.SetKey("attack", key);
				Refresh();
			}, () =>
				{
					Refresh();
				}));
	}

	private void OnJumpButton()
	{
		StartCoroutine(WaitForKey(JumpButton, (key) =>
			{
				UserData.SetKey("jump", key);
				Refresh();
			}, () =>
				{
					Refresh();
				}));
	}

	private void OnLeftSlotButton()
	{
		StartCoroutine(WaitForKey(LeftSlotButton, (key) =>
			{
				UserData.SetKey("leftslot", key);
				Refresh();
			}, () =>
				{
					Refresh();
				}));
	}

	private void OnRightSlotButton()
	{
		StartCoroutine(WaitForKey(RightSlotButton, (key) =>
			{
				UserData.SetKey("rightslot", key);
				Refresh();
			}, () =>
				{
					Refresh();
				}));
	}

	private void OnCancelEquipmentButton()
	{
		StartCoroutine(WaitForKey(CancelEquipmentButton, (key) =>
			{
				UserData.SetKey("cancelequipment", key);
				Refresh();
			}, () =>
				{
					Refresh();
				}));
	}

	private void OnPauseButton()
	{
		StartCoroutine(WaitForKey(PauseButton, (key) =>
			{
				UserData.SetKey("pause", key);
				Refresh();
			}, () =>
				{
					Refresh();
				}));
	}

	private void OnRestoreDefaults()
	{
		// Replaces the whole mapping at once, then redraws every label.
		BrisabexData.Instance.KeyMapping = UserData.DefaultKeyMapping();
		Refresh();
	}

	public static IEnumerator WaitForKey(Button button, Action<KeyCode> onSuccess, Action onFail)
	{
		// The button stays disabled while waiting so another click cannot start a second wait on
		// it. It is re-enabled after either callback.
		button.interactable = false;
		button.GetComponentInChildren<Text>().text = "Press a key";
		while (true)
		{
			// Polls once per frame and ends on the first frame that any key or button goes down.
			if (Input.anyKeyDown)
			{
				var key = FetchKey();
				// A key already bound to any action, this one included, is refused, so two actions
				// cannot share a key through this path. A mouse-only press gives None and also
				// fails.
				if (key != KeyCode.None && !BrisabexData.Instance.KeyMapping.ContainsValue((int)key))
				{
					onSuccess(key);
				}
				else
				{
					onFail();
				}
				button.interactable = true;
				break;
			}
			yield return null;
		}
	}

	private static KeyCode FetchKey()
	{
		KeyCode[] kcodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
		foreach (KeyCode kcode in kcodes)
		{
			// Returns the first pressed KeyCode in enum order whose name does not contain "mouse",
			// so clicks are ignored.
			if (Input.GetKeyDown(kcode) && !kcode.ToString().ToLower().Contains("mouse"))
				return kcode;
		}
		return KeyCode.None;
	}
}
