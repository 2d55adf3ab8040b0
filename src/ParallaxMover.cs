/*
 * Keeps a 2D offset clamped to ±0.5, driven by the gyroscope's rotation rate or by mouse movement,
 * without moving any camera. Each frame it broadcasts the absolute offset, not a delta, through
 * the static OnMove event to ParallaxMoverFollower objects. Start enables the gyroscope when
 * supported and resets the offset to the centre.
 */
using UnityEngine;
using System;

public class ParallaxMover : RalroRoSingleton<ParallaxMover>
{
    Gyroscope gyro;
    Vector2 prevPosition;
    Vector2 currentPosition;

    bool gyroEnabled;

    public bool AutoReposition;

    public static event Action<Vector2> OnMove = a => {};

    public override void Start ()
    {
        base.Start ();
        if (SystemInfo.supportsGyroscope) {
            gyro = Input.gyro;
            gyro.enabled = true;
            gyroEnabled = true;
        }

        RecachePosition();
    }

    Rect screenRect
    {
        get { return new Rect(0,0, Screen.width, Screen.height); }
    }

    public void Reposition(float z) {
        this.currentPosition = currentPosition.SetZ(z);
    }

    public void RecachePosition() {
        // Resets the offset to the centre.
        currentPosition = Vector2.zero;
    }

    void Update()
    {
        if (gyroEnabled) {
            Vector3 vRotNeg = gyro.rotationRateUnbiased * 0.05f;
            // Same outward damping as ParallaxCamera: at x = 0.4, an outward push is scaled by
            // 0.6.
            float x = (1 - Mathf.Abs(currentPosition.x));
            float y = (1 - Mathf.Abs(currentPosition.y));

            if (vRotNeg.y < 0 && currentPosition.x < 0) {
                vRotNeg.y *= x;
            }
            if (vRotNeg.y > 0 && currentPosition.x > 0) {
                vRotNeg.y *= x;
            }
            if (vRotNeg.x > 0 && currentPosition.y < 0) {
                vRotNeg.x *= y;
            }
            if (vRotNeg.x < 0  && currentPosition.y > 0) {
                vRotNeg.x *= y;
            }

            // The Vector3 converts back to a Vector2 with only x and y.
            this.currentPosition = new Vector3(Mathf.Clamp(currentPosition.x + vRotNeg.y, -0.5f, 0.5f), Mathf.Clamp(currentPosition.y - vRotNeg.x, -0.5f, 0.5f));

        } else if (screenRect.Contains(Input.mousePosition)) {

            Vector3 ans = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            Vector2 value = new Vector2(ans.x - 0.5f, ans.y - 0.5f);
            // The target shifts by the pointer's movement since the last frame, reversed, rather
            // than following the pointer's position. Example: a viewport offset going from 0.1 to
            // 0.2 in x moves the target 0.1 left. The offset then closes the gap at deltaTime × 10
            // per frame.
            currentPosition = Vector2.Lerp(currentPosition, currentPosition + prevPosition - value, Time.deltaTime * 10);

            // Updated only while the pointer is on screen, so the first frame back counts all
            // movement made while it was outside.
            prevPosition = value;
        }
        if (AutoReposition) {
            currentPosition = Vector3.Lerp(currentPosition, Vector3.zero, Time.deltaTime);
        }
        // Sent every frame, even when unchanged.
        OnMove(currentPosition);
    }

    void OnDisable()
    {
        if (gyroEnabled) {
            gyro.enabled = false;
        }
    }
}
