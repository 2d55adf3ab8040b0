// Engine stand-in: the 2D physics world, a plain one. Its queries test the shapes of the active
// colliders; its step, which the player loop runs after each FixedUpdate, moves the dynamic bodies by
// their velocity and gravity, slowed by their linear drag (a kinematic one only its script moves), stops them on the
// solid colliders it runs into, and sends the collision and trigger messages where shapes touch. A
// body held by an enabled joint stays where it is; there is no friction, bounce or rotation.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        /// <summary>Shapes closer than this are in contact, as the engine's default contact offset.</summary>
        const float ContactOffset = 0.01f;

        /// <summary>The longest move of a body in one part of a step: the radius of the knight's hooves.</summary>
        const float MaxMove = 0.5f;

        sealed class Shape
        {
            public Collider2D Collider;
            public Rigidbody2D Body;
            public List<Piece> Pieces = new List<Piece>();
            public Rect Box;

            public void Refresh()
            {
                Pieces.Clear();
                Collider.AddPieces(Pieces);
                Bounds bounds = Collider.bounds;
                Box = Rect.MinMaxRect(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y);
            }
        }

        struct Contact
        {
            public Vector2 Normal;
            public Vector2 Point;
        }

        static readonly Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact> colliding = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact>();
        static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> triggering = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            colliding.Clear();
            triggering.Clear();
        }

        /// <summary>The active colliders' shapes; with a layer mask, only those a query by it meets.</summary>
        static List<Shape> ActiveShapes(int? queryMask = null)
        {
            var shapes = new List<Shape>();
            foreach (GameObject go in PlayerLoop.SceneObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    Collider2D collider = c as Collider2D;
                    if (collider == null || collider.m_Destroyed || !collider.enabled) continue;
                    if (queryMask.HasValue && ((queryMask.Value & (1 << go.layer)) == 0 || (collider.isTrigger && !Physics2D.queriesHitTriggers))) continue;
                    var shape = new Shape { Collider = collider, Body = collider.attachedRigidbody };
                    shape.Refresh();
                    shapes.Add(shape);
                }
            }
            return shapes;
        }

        static bool Collide(Collider2D a, Collider2D b)
        {
            return !Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && !Physics2D.GetIgnoreCollision(a, b);
        }

        // ---- queries ----

        internal static RaycastHit2D[] Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            direction.Normalize();
            foreach (Shape shape in ActiveShapes(layerMask))
            {
                float nearest = float.MaxValue;
                Vector2 normal = Vector2.zero;
                foreach (Piece piece in shape.Pieces)
                {
                    float t;
                    Vector2 n;
                    if (Shapes.Raycast(piece, origin, direction, distance, out t, out n) && t < nearest)
                    {
                        nearest = t;
                        normal = n;
                    }
                }
                if (nearest == float.MaxValue) continue;
                hits.Add(new RaycastHit2D(shape.Collider, origin + direction * nearest, normal, nearest));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        internal static List<Collider2D> OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var found = new List<Collider2D>();
            var circle = new Piece { Center = point, Radius = radius };
            foreach (Shape shape in ActiveShapes(layerMask))
            {
                if (Touches(shape, circle, 0f)) found.Add(shape.Collider);
            }
            return found;
        }

        static bool Touches(Shape shape, Piece other, float margin)
        {
            Vector2 normal, point;
            float depth;
            foreach (Piece piece in shape.Pieces)
                if (Shapes.Touch(piece, other, margin, out normal, out depth, out point)) return true;
            return false;
        }

        /// <summary>The deepest contact of a's pieces with b's, within the margin.</summary>
        static bool Touch(Shape a, Shape b, float margin, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.up;
            point = Vector2.zero;
            depth = float.MinValue;
            if (a.Box.xMax + margin < b.Box.xMin || b.Box.xMax + margin < a.Box.xMin || a.Box.yMax + margin < b.Box.yMin || b.Box.yMax + margin < a.Box.yMin) return false;
            foreach (Piece pa in a.Pieces)
                foreach (Piece pb in b.Pieces)
                {
                    Vector2 n, p;
                    float d;
                    if (Shapes.Touch(pa, pb, margin, out n, out d, out p) && d > depth)
                    {
                        depth = d;
                        normal = n;
                        point = p;
                    }
                }
            return depth > float.MinValue;
        }

        // ---- the step ----

        static bool Dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

        static bool Held(Rigidbody2D body)
        {
            foreach (Joint2D joint in body.GetComponents<Joint2D>())
                if (joint.enabled) return true;
            return false;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var moving = new HashSet<Rigidbody2D>();
            List<Shape> still = null;
            var contacts = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact>();
            var velocities = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Vector2>();
            foreach (GameObject go in PlayerLoop.SceneObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                // A kinematic body is moved by its script alone: this step leaves its velocity unused.
                if (body == null || body.isKinematic || Held(body)) continue;
                body.velocity = (body.velocity + Physics2D.gravity * body.gravityScale * dt) / (1f + dt * body.drag);
                // A fast body moves in parts no longer than MaxMove, each stopped on the solid colliders
                // that stand still, so that it does not pass through a thin one (an edge) in one step.
                int parts = Mathf.CeilToInt(body.velocity.magnitude * dt / MaxMove);
                for (int i = 0; i < parts; i++)
                {
                    Vector2 move = body.velocity * (dt / parts);
                    body.transform.position += new Vector3(move.x, move.y, 0f);
                    if (parts > 1) Stop(body, still ?? (still = ActiveShapes()), contacts, velocities);
                }
                moving.Add(body);
            }

            List<Shape> shapes = ActiveShapes();
            for (int pass = 0; pass < 3; pass++)
                foreach (Shape a in shapes)
                {
                    if (a.Collider.isTrigger || !moving.Contains(a.Body)) continue;
                    foreach (Shape b in shapes)
                    {
                        if (b.Collider.isTrigger || b.Body == a.Body || !Collide(a.Collider, b.Collider)) continue;
                        if (moving.Contains(b.Body) && contacts.ContainsKey(Key(b.Collider, a.Collider))) continue;
                        Vector2 normal, point;
                        float depth;
                        if (!Touch(a, b, ContactOffset, out normal, out depth, out point)) continue;
                        Keep(contacts, velocities, a, b, normal, point);
                        if (depth <= 0f) continue;
                        bool shared = moving.Contains(b.Body);
                        Push(a.Body, normal, shared ? depth / 2 : depth, shapes);
                        if (shared) Push(b.Body, -normal, depth / 2, shapes);
                    }
                }

            var triggers = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (!a.Collider.isTrigger && !b.Collider.isTrigger) continue;
                    if ((a.Body == null && b.Body == null) || a.Body == b.Body || !Collide(a.Collider, b.Collider)) continue;
                    Vector2 normal, point;
                    float depth;
                    if (Touch(a, b, 0f, out normal, out depth, out point) && depth >= 0f) triggers.Add(Key(a.Collider, b.Collider));
                }

            foreach (var pair in contacts)
                Collision(colliding.ContainsKey(pair.Key) || colliding.ContainsKey(Flip(pair.Key)) ? "OnCollisionStay2D" : "OnCollisionEnter2D", pair.Key, pair.Value, velocities[pair.Key]);
            foreach (var pair in new Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact>(colliding))
                if (!contacts.ContainsKey(pair.Key) && !contacts.ContainsKey(Flip(pair.Key)))
                    Collision("OnCollisionExit2D", pair.Key, pair.Value, Vector2.zero);
            colliding.Clear();
            foreach (var pair in contacts) colliding[pair.Key] = pair.Value;

            var exited = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (var pair in triggering)
                if (!triggers.Contains(pair)) exited.Add(pair);
            var entered = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (var pair in triggers)
                if (!triggering.Contains(pair)) entered.Add(pair);
            triggering.Clear();
            triggering.UnionWith(triggers);
            foreach (var pair in entered)
            {
                Send("OnTriggerEnter2D", pair.Key, pair.Value);
                Send("OnTriggerEnter2D", pair.Value, pair.Key);
            }
            foreach (var pair in exited)
            {
                Send("OnTriggerExit2D", pair.Key, pair.Value);
                Send("OnTriggerExit2D", pair.Value, pair.Key);
            }
        }

        /// <summary>Moves the body out of the solid colliders without a body or with a kinematic one, and keeps the contacts.</summary>
        static void Stop(Rigidbody2D body, List<Shape> shapes, Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact> contacts, Dictionary<KeyValuePair<Collider2D, Collider2D>, Vector2> velocities)
        {
            foreach (Shape a in shapes)
            {
                if (a.Body != body || a.Collider.isTrigger) continue;
                a.Refresh();
                foreach (Shape b in shapes)
                {
                    if (Dynamic(b.Body) || b.Collider.isTrigger || !Collide(a.Collider, b.Collider)) continue;
                    Vector2 normal, point;
                    float depth;
                    if (!Touch(a, b, 0f, out normal, out depth, out point) || depth <= 0f) continue;
                    Keep(contacts, velocities, a, b, normal, point);
                    Push(body, normal, depth, shapes);
                }
            }
        }

        /// <summary>Keeps the first contact of a step between a's collider and b's, with a's velocity relative to b.</summary>
        static void Keep(Dictionary<KeyValuePair<Collider2D, Collider2D>, Contact> contacts, Dictionary<KeyValuePair<Collider2D, Collider2D>, Vector2> velocities, Shape a, Shape b, Vector2 normal, Vector2 point)
        {
            var key = Key(a.Collider, b.Collider);
            if (contacts.ContainsKey(key)) return;
            contacts[key] = new Contact { Normal = normal, Point = point };
            velocities[key] = a.Body.velocity - (b.Body != null ? b.Body.velocity : Vector2.zero);
        }

        /// <summary>Moves the body out along the normal and takes away its speed into the surface.</summary>
        static void Push(Rigidbody2D body, Vector2 normal, float depth, List<Shape> shapes)
        {
            body.transform.position += new Vector3(normal.x * depth, normal.y * depth, 0f);
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0f) body.velocity -= normal * into;
            foreach (Shape shape in shapes)
                if (shape.Body == body) shape.Refresh();
        }

        static KeyValuePair<Collider2D, Collider2D> Key(Collider2D a, Collider2D b) { return new KeyValuePair<Collider2D, Collider2D>(a, b); }

        static KeyValuePair<Collider2D, Collider2D> Flip(KeyValuePair<Collider2D, Collider2D> pair) { return Key(pair.Value, pair.Key); }

        /// <summary>Each side gets the other's collider and the contact as it sees it: the normal points toward it.</summary>
        static void Collision(string message, KeyValuePair<Collider2D, Collider2D> pair, Contact contact, Vector2 velocity)
        {
            Send(message, pair.Key, new Collision2D(pair.Value, velocity, new ContactPoint2D(contact.Point, contact.Normal)));
            Send(message, pair.Value, new Collision2D(pair.Key, -velocity, new ContactPoint2D(contact.Point, -contact.Normal)));
        }

        /// <summary>A message goes to the collider's object and to its body's object when that is another.</summary>
        static void Send(string message, Collider2D receiver, object argument)
        {
            if (receiver == null || !receiver.gameObject.activeInHierarchy) return;
            receiver.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }
    }
}
