/*
 * Extends the touch input module to publish pointer data for up to two touches each frame, raising
 * an index-based event when a touch is pressed or released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class MultiTouchInputModule : TouchInputModule {

    /// <summary>
    /// Out targets reused for every touch in Update.
    /// </summary>
    private bool pressed;
    private bool released;

    /// <summary>
    /// Holds two slots only, so touches beyond the second are not tracked.
    /// </summary>
    public static PointerEventData[] Data = new PointerEventData[2];

    public static event Action<int> OnPointerPressed = (int a) => { };
    public static event Action<int> OnPointerReleased = (int a) => { };

    protected override void Awake() {

        base.Awake();

        Input.simulateMouseWithTouches = true;

        // The events are static, so handlers left from an earlier instance are dropped here.
        OnPointerPressed = (int a) => { };
        OnPointerReleased = (int a) => { };
    }

    public void Update() {
        // The index is the touch's position in Input's list, not its finger id.
        for (int i = 0; i < Mathf.Min(Input.touchCount, Data.Length); ++i) {
            Data[i] = GetTouchPointerEventData(Input.GetTouch(i), out pressed, out released);

            if (pressed && !released) {
                OnPointerPressed(i);
            }

            if (released) {
                OnPointerReleased(i);
            }
        }
    }

}
