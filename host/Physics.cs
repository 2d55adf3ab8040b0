// The engine's 2D physics step, as far as the jobs need it: after each FixedUpdate a body that is
// not kinematic moves by its velocity, and a trigger that a collider comes to overlap gets
// OnTriggerEnter2D (OnTriggerExit2D when they part), as does the other collider; both messages
// also go to each collider's body when it is on another object. The overlap is of the colliders'
// boxes in the plane, swept over the step's move. There is no gravity and no collision response
// (the engine's ground shapes are not here for a body to stand on), and raycasts still hit nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class Physics
    {
        static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        public static void Enable()
        {
            touching.Clear();
            PlayerLoop.PhysicsStep = Step;
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var moves = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.isKinematic || !body.gameObject.activeInHierarchy || body.velocity == Vector2.zero) continue;
                Vector2 move = body.velocity * dt;
                body.transform.position += new Vector3(move.x, move.y, 0f);
                moves[body] = move;
            }

            var colliders = new List<Collider2D>();
            var boxes = new List<Rect>();
            var bodies = new List<Rigidbody2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.isActiveAndEnabled) continue;
                Rigidbody2D body = collider.attachedRigidbody;
                Bounds bounds = collider.bounds;
                var box = Rect.MinMaxRect(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y);
                Vector2 move;
                if (body != null && moves.TryGetValue(body, out move))
                    box = Rect.MinMaxRect(Mathf.Min(box.xMin, box.xMin - move.x), Mathf.Min(box.yMin, box.yMin - move.y), Mathf.Max(box.xMax, box.xMax - move.x), Mathf.Max(box.yMax, box.yMax - move.y));
                colliders.Add(collider);
                boxes.Add(box);
                bodies.Add(body);
            }

            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            var entered = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (bodies[i] == bodies[j]) continue;
                    if (!Dynamic(bodies[i]) && !Dynamic(bodies[j])) continue;
                    if (Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || Physics2D.GetIgnoreCollision(a, b)) continue;
                    if (!boxes[i].Overlaps(boxes[j])) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }

            var exited = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (KeyValuePair<Collider2D, Collider2D> pair in touching)
                if (!now.Contains(pair)) exited.Add(pair);
            touching.Clear();
            touching.UnionWith(now);

            foreach (KeyValuePair<Collider2D, Collider2D> pair in entered) Send("OnTriggerEnter2D", pair.Key, pair.Value);
            foreach (KeyValuePair<Collider2D, Collider2D> pair in exited) Send("OnTriggerExit2D", pair.Key, pair.Value);
        }

        static bool Dynamic(Rigidbody2D body)
        {
            return body != null && !body.isKinematic;
        }

        static void Send(string message, Collider2D a, Collider2D b)
        {
            SendTo(message, a, b);
            SendTo(message, b, a);
        }

        static void SendTo(string message, Collider2D receiver, Collider2D other)
        {
            if (receiver == null || other == null || !receiver.gameObject.activeInHierarchy) return;
            receiver.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
