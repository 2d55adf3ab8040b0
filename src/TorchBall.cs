/*
 * A projectile that travels from its spawn point to TargetPosition, taking one thirtieth of that
 * distance in seconds, while scrolling its texture. It then destroys its three star children,
 * disables itself, destroys its object 2 seconds later and fires Event if one is set.
 */
using UnityEngine;

public class TorchBall : RalroRoBehaviour
{
    #region Public Variables

    public Transform Star1;
    public Transform Star2;
    public Transform Star3;
    public Vector3 TargetPosition;

    #endregion Public Variables

    #region Private Variables

    float t;
    Vector3 startPos;
    float speed; // how fast it shoots
    Material mat;

    #endregion Private Variables

    #region External Events

    public TileMapEvent Event { get; set; }

    #endregion External Events

    #region Private Functions

    // Use this for initialization
    void Start()
    {
        t = 0;
        speed = Vector2.Distance(TargetPosition, cachedTransform.position);
        // Despite the name, speed is a duration: a distance of 60 gives 2 seconds, so t grows by
        // deltaTime/2 each frame.
        speed = speed / 30;
        // Z is flattened to 0 before the start point is stored.
        cachedTransform.position = cachedTransform.position.SetZ(0);
        startPos = cachedTransform.position;
        Vector3 diff = TargetPosition - startPos;
        // The object is turned to face the target in the XY plane.
        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        cachedTransform.rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);
        mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime / speed;
        // y is blended twice, which bends the path. With start y 10 and target y 0 at t 0.5, ypos
        // is 2.5 and y is 6.25 rather than 5.
        var ypos = Mathf.Lerp(startPos.y * 0.5f, TargetPosition.y, t);
        cachedTransform.position = Vector3.Lerp(startPos, TargetPosition.SetY(ypos), t);

        // The texture scrolls 3 units over the whole flight.
        mat.mainTextureOffset = new Vector2(t * 3f, 0);

        if (t > 1) Finished();
    }

    void Finished()
    {
        Destroy(Star1.gameObject);
        Destroy(Star2.gameObject);
        Destroy(Star3.gameObject);
        Destroy(cachedGameObject, 2f);
        // Disabling stops Update, so Finished runs only once.
        enabled = false;
        if (Event != null)
        {
            RalroRoEventHandler.Invoke(Event);
        }
    }

    #endregion Private Functions
}
