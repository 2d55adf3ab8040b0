/*
 * Oscillates a Transform, or a rope's target height, between two offsets from its starting
 * position, on the axes the tile-map element enables. Initialize copies the endpoints and speed
 * and picks a starting phase. Update maps the sine of that phase to a fraction t, writes the
 * offset and advances the phase. LerpToUp walks t to the higher endpoint instead. The velocity
 * field holds that offset, not a speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalroRo
{
    public class PingPongMovementController : MovementController
    {
        Vector3 startPos;
        public Vector3 From = -Vector3.right * 2;
        public Vector3 To = Vector3.right * 2;
        public float Speed = 1f;
        public string Name = string.Empty;
        float s;
        float t;
        float tDelta;
        Rope2DObject ropeObject;
        Vector2 velocity;
        PingPong pingPong;
        Transform targetTransform;

        public override void Initialize(TileMapPoolBehaviourBase tmpbb, TileMapElement element, Transform pTransform)
        {
            pingPong = element.PingPong;
            ropeObject = pTransform.GetComponent<Rope2DObject>();
            velocity = Vector2.zero;
            targetTransform = pTransform;
            From = element.PingPong.From;
            To = element.PingPong.To;
            Name = TileMapHelper.CreateGameObjectName(element);
            startPos = pTransform.position;
            float x = Vector2.Distance(Vector2.zero, From);
            float y = Vector2.Distance(To, From);
            // The phase advances in radians per second, scaled inversely by the span. For example,
            // an element speed of 1 over a span of 4 gives 2.5, which is a cycle of about 2.5
            // seconds.
            Speed = element.PingPong.Speed * 10 / y;

            // Picks the phase whose sine puts t at |From| divided by the span, clamped to 0–1.
            // Example: the defaults -2 and 2 give 2/4 = 0.5, asin(0) = 0, t = 0.5 and an offset of
            // 0.
            tDelta = Mathf.InverseLerp(0, y, x);
            tDelta = Mathf.Asin(tDelta * 2f - 1f);

            // Applies the position once right away, before the first frame.
            Update();
            if (ropeObject != null)
            {
                ropeObject.Rope.ResetVelocity();
            }
        }

        public void Update()
        {
            t = Mathf.Sin(tDelta) / 2 + 0.5f;

            if (pingPong.Horizontal) { velocity.x = Mathf.Lerp(From.x, To.x, t); }
            if (pingPong.Vertical) { velocity.y = Mathf.Lerp(From.y, To.y, t); }

            if (ropeObject == null)
            {
                targetTransform.position = velocity.Add(startPos);
            }
            else
            {
                // A rope object receives only the vertical offset, as its target height.
                ropeObject.Rope.SetTargetY(velocity.y + startPos.y);
            }

            tDelta += Time.deltaTime * Speed;
        }

        public void OnEnable()
        {
            if (ropeObject != null)
            {
                ropeObject.Rope.ResetVelocity();
            }
        }

        public void OnDisable()
        {
            if (ropeObject != null)
            {
                ropeObject.Rope.ResetVelocity();
            }
        }

        public override void Stop()
        {
            enabled = false;
        }

        public void LerpToUp()
        {
            if (From.y > To.y)
            {
                    StartCoroutine(LerpToFromEnumerator());
            }
            else
            {
                    StartCoroutine(LerpToToEnumerator());
            }
        }

        IEnumerator LerpToFromEnumerator()
        {
            float distance = Mathf.Abs(From.y - To.y);
            float relativeDist = distance * t;
            // Example: a span of 4 at t = 0.5 gives a speed of 2/30, so t falls by 15 × deltaTime
            // per frame and reaches 0 in about a thirtieth of a second.
            float speed = relativeDist / 30;

            while (t > 0)
            {

                if (pingPong.Horizontal) { velocity.x = Mathf.Lerp(From.x, To.x, t); }
                if (pingPong.Vertical) { velocity.y = Mathf.Lerp(From.y, To.y, t); }

                if (ropeObject == null)
                {
                    targetTransform.position = velocity.Add(startPos);
                }
                else
                {
                    ropeObject.Rope.SetTargetY(velocity.y + startPos.y);
                }
                yield return null;
                t -= Time.deltaTime / speed;
            }
        }

        IEnumerator LerpToToEnumerator()
        {
            float distance = Mathf.Abs(From.y - To.y);
            float relativeDist = distance * (1 - t);
            float speed = relativeDist / 30;

            while (t < 1)
            {

                if (pingPong.Horizontal) { velocity.x = Mathf.Lerp(From.x, To.x, t); }
                if (pingPong.Vertical) { velocity.y = Mathf.Lerp(From.y, To.y, t); }

                if (ropeObject == null)
                {
                    targetTransform.position = velocity.Add(startPos);
                }
                else
                {
                    ropeObject.Rope.SetTargetY(velocity.y + startPos.y);
                }
                yield return null;
                t += Time.deltaTime / speed;
            }
        }
    }
}
