/*
 * Moves the main camera around its start position, driven by the gyroscope's rotation rate when
 * the device has one and by the mouse position otherwise. Each frame it broadcasts previous minus
 * current position through the static OnMove event, which Parallax objects add to their own
 * positions. Start caches the camera and calls RecachePosition, which must run before Update reads
 * the stored positions. In gyro mode currentPosition is an offset clamped to ±0.5 around the start
 * x and y; in mouse mode it is the camera's absolute position.
 */
using UnityEngine;
using System;

public class ParallaxCamera : RalroRoSingleton<ParallaxCamera>
{

    Transform cam;

    Vector3 startPosition;
    Quaternion startRotation;

    Gyroscope gyro;

    Vector3 currentPosition;
    Vector3 previousPosition;

    bool gyroEnabled;

    public bool AutoReposition;

    /// <summary>
    /// Starts with an empty handler so OnMove can be invoked with no subscribers and no null check.
    /// </summary>
    public static event Action<Vector2> OnMove = a => {};

    public override void Start ()
    {
        base.Start ();
        cam = Camera.main.transform;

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
        // Only the stored z values change; the camera picks them up on its next Update.
        this.currentPosition = currentPosition.SetZ(z);
        this.startPosition = startPosition.SetZ(z);
    }

    public void RecachePosition() {
        // Gyro mode keeps an offset from the start position, so it begins at zero with the
        // camera's z; mouse mode begins at the camera's own position.
        currentPosition = gyroEnabled ? new Vector3(0, 0, cam.position.z) : cam.position;
        previousPosition = currentPosition;
        startPosition = cam.position;
        startRotation = cam.rotation;
    }

    void Update()
    {
        if (gyroEnabled) {
            Vector3 vRotNeg = gyro.rotationRateUnbiased * 0.05f;
            // These factors are the room left before the edge and damp only motion that pushes
            // further out. Example: at currentPosition.x = 0.4 an outward push is scaled by 0.6,
            // while motion back toward the centre is not damped.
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

            // Rotation about the y axis moves x, and rotation about the x axis moves y with the
            // opposite sign.
            this.currentPosition = new Vector3(Mathf.Clamp(currentPosition.x + vRotNeg.y, -0.5f, 0.5f), Mathf.Clamp(currentPosition.y - vRotNeg.x, -0.5f, 0.5f), currentPosition.z);

            cam.position = currentPosition.Add(startPosition.x, startPosition.y);

        } else if (screenRect.Contains(Input.mousePosition)) {
            // Viewport coordinates run from 0 to 1, so subtracting 0.5 gives an offset from -0.5
            // to 0.5 around the screen centre. startRotation turns that offset into the camera's
            // starting orientation.
            Vector3 ans = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            Vector2 value = new Vector2(ans.x - 0.5f, ans.y - 0.5f);
            Vector3 convertedValue = startRotation * value;
            Vector3 smoothPosition = startPosition + convertedValue;
            // Moves a share of the remaining gap each frame. At 60 fps this is about 5% per frame.
            currentPosition = Vector3.Lerp(currentPosition, smoothPosition, Time.deltaTime * 3);
            cam.position = currentPosition;
        }
        // The pull is applied after cam.position is set, so it reaches the camera next frame but
        // already counts in this frame's delta.
        if (AutoReposition) {
            currentPosition = Vector3.Lerp(currentPosition, startPosition, Time.deltaTime);
        }
        // The delta is previous minus current, so listeners move opposite to the camera.
        // previousPosition is updated after the event so the next frame measures from here.
        OnMove((previousPosition - currentPosition));
        this.previousPosition = currentPosition;
    }

    void OnDisable()
    {
        if (gyroEnabled) {
            gyro.enabled = false;
        }
    }
}
