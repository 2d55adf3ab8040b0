/*
 * Zooms the world-map camera: ZoomeIn sets a target position offset by KeepDistance and a spin
 * rate, and Update eases size and position toward their targets each frame while rotating.
 */
using UnityEngine;


public class WorldMapCamera : MonoBehaviour
{
    public static WorldMapCamera instance;

    bool Zooming;

    Vector3 TargetPos;
    float TargetCameraSize;
    Vector3 OriginalPos;
    public Vector3 KeepDistance;
    float RotationAngle;
    float duration;

    void Awake()
    {
        instance = this;
        TargetCameraSize = GetComponent<Camera>().orthographicSize/10;
    }

    void Update()
    {
        if (Zooming)
        {
            // Each frame closes a fraction of the gap rather than a fixed amount, e.g. 1/60 of the
            // position gap at 60 fps with duration 1, and 0.3 times that fraction for size.
            GetComponent<Camera>().orthographicSize = Mathf.Lerp(GetComponent<Camera>().orthographicSize, TargetCameraSize, Time.deltaTime*0.3f/duration);
            transform.position = Vector3.Lerp(transform.position, TargetPos, Time.deltaTime / duration);
            transform.Rotate(Vector3.forward, Time.deltaTime * RotationAngle);
        }
    }

    public static void ZoomeIn(Vector3 pos,float duration,float waitTime = 0)
    {
        instance.Zooming = true;
        instance.duration = duration;
        instance.TargetPos = pos - instance.KeepDistance;
        // Spin in degrees per second from x: pos.x = 250 gives -2.5.
        instance.RotationAngle = -pos.x / 100;
    }
}
