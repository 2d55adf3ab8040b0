/*
 * Moves this object up 0.001 units every frame through one of four selectable paths: transform,
 * cached transform, a locally accumulated vector, or adding to that vector's y only.
 */
using UnityEngine;

public class MoveMe : RalroRoBehaviour
  {
  public enum MoveTypeEnum
    {
    Transform, CacheTransform, LocalVector, LocalPosition
    }

  public MoveTypeEnum
    MoveType;

  private Vector3
    position;

  private float
    velocity;

  private Vector3
    direction;

  public int step;

  private long tick;

  public float
    AVG;

  public int
    maxFrame = 10000;
  const int
    skipFirst = 10;

  public float
    MIN = 100000, MAX = -100000;

  /// <summary>
  /// Seeds the local copy from the current transform; the LocalVector and LocalPosition modes then
  /// overwrite the transform from that copy each frame, discarding moves made elsewhere.
  /// </summary>
  public override void RalroRoAwake ()
    {
    base.RalroRoAwake ();

    position = cachedTransform.position;

    velocity = 0.001f;

    // Direction is (0, velocity, 0), so every mode moves the same 0.001 per frame.
    direction = new Vector3 (0, this.velocity, 0);
    }

  void Update ()
    {
    switch (this.MoveType)
      {
      case MoveTypeEnum.Transform:
        transform.position += direction;
        break;

      case MoveTypeEnum.CacheTransform:
        this.cachedTransform.position += direction;
        break;

      case MoveTypeEnum.LocalVector:
        Vector3Extension.AddLocal (ref position, direction);

        cachedTransform.position = position;
        break;

      case MoveTypeEnum.LocalPosition:
        Vector3Extension.AddYLocal (ref position, velocity);

        cachedTransform.position = position;
        break;
    }
  }
}
