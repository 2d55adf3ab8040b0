/*
 * Holds the on-screen attack and jump buttons, exposes their pressed state as static flags, and
 * can swap the two buttons' screen positions. Awake records each button's starting anchor as the
 * left or right slot and places the buttons according to the user's invert setting. InvertControl
 * then tweens them between those slots when the setting changes or a pickup inverts the layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllGUI : RalroRoSingleton<ControllGUI>
{
	public ControlButton AttackButton;

	public Pulse AttackPulse;

	public ControlButton JumpButton;

	public EquipmentSlot Slot1;

	public EquipmentSlot Slot2;

	public EquipmentTimer Timer;

	private Vector3 LeftButtonPos;

	private Vector3 RightButtonPos;

	private bool defaultControl;

	/// <summary>
	/// Set true on button down and false on button up by the handlers below.
	/// </summary>
	public static bool JumpButtonPressed;

	public static bool AttackButtonPressed;

	public static bool CanPressAttackButton => Instance.AttackButton.isActiveAndEnabled;

	public static bool CanPressJumpButton => Instance.JumpButton.isActiveAndEnabled;

	public void OnEnable()
	{
		UserData.OnInvertControlChanged -= OnInvertControlChanged;
		UserData.OnInvertControlChanged += OnInvertControlChanged;
	}

	public void OnDisable()
	{
		UserData.OnInvertControlChanged -= OnInvertControlChanged;
	}

	public void Awake()
	{
		// The prefab's anchors define the slots: wherever the attack button starts is called left,
		// and wherever jump starts is called right.
		LeftButtonPos = AttackButton.GetComponent<HerpElement>().Anchor;
		RightButtonPos = JumpButton.GetComponent<HerpElement>().Anchor;
		if (UserData.InvertControl)
		{
			AttackButton.GetComponent<HerpElement>().Anchor = RightButtonPos;
			AttackButton.GetComponent<HerpElement>().OriginalAnchor = RightButtonPos;
			JumpButton.GetComponent<HerpElement>().Anchor = LeftButtonPos;
			JumpButton.GetComponent<HerpElement>().OriginalAnchor = LeftButtonPos;
		}
		else
		{
			AttackButton.GetComponent<HerpElement>().Anchor = LeftButtonPos;
			AttackButton.GetComponent<HerpElement>().OriginalAnchor = LeftButtonPos;
			JumpButton.GetComponent<HerpElement>().Anchor = RightButtonPos;
			JumpButton.GetComponent<HerpElement>().OriginalAnchor = RightButtonPos;
		}
	}

	public void OnInvertControlChanged()
	{
		InvertControl(invertedByPickup: false);
	}

	public void InvertControl(bool invertedByPickup)
	{
		// The layout is swapped when exactly one of the user setting and the pickup asks for it;
		// both together cancel out, as do neither.
		if (UserData.InvertControl ^ invertedByPickup)
		{
			// OriginalAnchor jumps to the target slot at once, while Anchor is moved by the tweens
			// below.
			AttackButton.GetComponent<HerpElement>().OriginalAnchor = RightButtonPos;
			JumpButton.GetComponent<HerpElement>().OriginalAnchor = LeftButtonPos;
			ActionTween.Start(AttackButton, ref AttackButton.currentTween, delegate(float value)
			{
				AttackButton.GetComponent<HerpElement>().Anchor = LeftButtonPos.SmoothStep(RightButtonPos, value);
			}, 0.3f);
			ActionTween.Start(JumpButton, ref JumpButton.currentTween, delegate(float value)
			{
				JumpButton.GetComponent<HerpElement>().Anchor = RightButtonPos.SmoothStep(LeftButtonPos, value);
			}, 0.3f);
		}
		else
		{
			AttackButton.GetComponent<HerpElement>().OriginalAnchor = LeftButtonPos;
			JumpButton.GetComponent<HerpElement>().OriginalAnchor = RightButtonPos;
			// Both branches pass the same delegates; only the sign of the 0.3 argument differs, so
			// ActionTween's handling of that sign decides which way the buttons travel.
			ActionTween.Start(AttackButton, ref AttackButton.currentTween, delegate(float value)
			{
				AttackButton.GetComponent<HerpElement>().Anchor = LeftButtonPos.SmoothStep(RightButtonPos, value);
			}, -0.3f);
			ActionTween.Start(JumpButton, ref JumpButton.currentTween, delegate(float value)
			{
				JumpButton.GetComponent<HerpElement>().Anchor = RightButtonPos.SmoothStep(LeftButtonPos, value);
			}, -0.3f);
		}
	}

	public void OnAttackButtonDown()
	{
		AttackButtonPressed = true;
	}

	public void OnAttackButtonUp()
	{
		AttackButtonPressed = false;
	}

	public void OnJumpButtonDown()
	{
		JumpButtonPressed = true;
	}

	public void OnJumpButtonUp()
	{
		JumpButtonPressed = false;
	}

	public void PulseAttack()
	{
		AttackPulse.enabled = true;
	}

	public void StopPulseAttack()
	{
		AttackPulse.enabled = false;
		// Restores the button to Pulse's originalSize so no pulsed scale is left behind.
		AttackButton.transform.localScale = AttackPulse.originalSize;
	}
}
