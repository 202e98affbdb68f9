// Stand-in for Unity's Physics2D (the engine is not available here).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Boxes only: every collider is its world-aligned bounds. A dynamic body overlapping another
    // collider is pushed out along the shallower axis; triggers only report.
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        private class Contact
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
            public Vector2 normal;
            public Vector2 relativeVelocity;
        }

        private class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            }

            public int GetHashCode((Collider2D, Collider2D) pair)
            {
                return RuntimeHelpers.GetHashCode(pair.Item1) * 31 + RuntimeHelpers.GetHashCode(pair.Item2);
            }
        }

        private static Dictionary<(Collider2D, Collider2D), Contact> touching = new Dictionary<(Collider2D, Collider2D), Contact>(new PairComparer());

        // Colliders taking part: enabled, in an active hierarchy, on no body or a simulated one.
        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Collider2D collider in RenderSupport.Live<Collider2D>())
            {
                Rigidbody2D body = collider.attachedRigidbody;
                if (collider.enabled && (body == null || body.simulated))
                {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }

        /// <summary>
        /// Returns nothing here, while Unity's Physics2D.Simulate returns whether the step ran.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (Rigidbody2D body in RenderSupport.Live<Rigidbody2D>())
            {
                if (body.simulated)
                {
                    body.Integrate(step);
                }
            }

            List<Collider2D> colliders = LiveColliders();
            Dictionary<(Collider2D, Collider2D), Contact> now = new Dictionary<(Collider2D, Collider2D), Contact>(new PairComparer());
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Contact contact = Touch(colliders[i], colliders[j]);
                    if (contact != null)
                    {
                        now[(contact.a, contact.b)] = contact;
                    }
                }
            }

            Dictionary<(Collider2D, Collider2D), Contact> before = touching;
            touching = now;
            foreach (KeyValuePair<(Collider2D, Collider2D), Contact> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Report(pair.Value, "Exit");
                }
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), Contact> pair in now)
            {
                Report(pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
        }

        private static Contact Touch(Collider2D a, Collider2D b)
        {
            Rigidbody2D bodyA = a.attachedRigidbody;
            Rigidbody2D bodyB = b.attachedRigidbody;
            if (ReferenceEquals(bodyA, bodyB))
            {
                return null;
            }
            bool trigger = a.isTrigger || b.isTrigger;
            bool dynamicA = bodyA != null;
            bool dynamicB = bodyB != null;
            if (!trigger && !dynamicA && !dynamicB)
            {
                return null;
            }
            Bounds boxA = a.bounds;
            Bounds boxB = b.bounds;
            float overlapX = Mathf.Min(boxA.max.x, boxB.max.x) - Mathf.Max(boxA.min.x, boxB.min.x);
            float overlapY = Mathf.Min(boxA.max.y, boxB.max.y) - Mathf.Max(boxA.min.y, boxB.min.y);
            if (overlapX <= 0f || overlapY <= 0f)
            {
                return null;
            }

            Contact contact = new Contact();
            contact.a = a;
            contact.b = b;
            contact.trigger = trigger;
            if (trigger)
            {
                return contact;
            }

            Vector2 velocityA = bodyA != null ? bodyA.velocity : Vector2.zero;
            Vector2 velocityB = bodyB != null ? bodyB.velocity : Vector2.zero;
            contact.relativeVelocity = velocityB - velocityA;
            float depth;
            // A body that entered by its vertical move this step is pushed back out vertically.
            if (overlapX < overlapY && overlapY > Mathf.Abs(contact.relativeVelocity.y) * Time.fixedDeltaTime + 0.01f)
            {
                contact.normal = new Vector2(boxA.center.x >= boxB.center.x ? 1f : -1f, 0f);
                depth = overlapX;
            }
            else
            {
                contact.normal = new Vector2(0f, boxA.center.y >= boxB.center.y ? 1f : -1f);
                depth = overlapY;
            }
            float shareA = dynamicA ? (dynamicB ? 0.5f : 1f) : 0f;
            if (dynamicA)
            {
                PushOut(bodyA, contact.normal, depth * shareA);
            }
            if (dynamicB)
            {
                PushOut(bodyB, -contact.normal, depth * (1f - shareA));
            }
            return contact;
        }

        // Moves the body along the normal and stops its motion into the other collider.
        private static void PushOut(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.position += normal * depth;
            Vector2 velocity = body.velocity;
            if (Vector2.Dot(velocity, normal) < 0f)
            {
                if (normal.x != 0f)
                {
                    velocity.x = 0f;
                }
                else
                {
                    velocity.y = 0f;
                    // Friction: a body landing on top of another stops sliding along it.
                    if (normal.y > 0f)
                    {
                        // Unity slows sliding by the materials' friction instead of stopping it
                        // outright.
                        velocity.x = 0f;
                    }
                }
                body.velocity = velocity;
            }
        }

        private static void Report(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                SendTo(contact.a, "OnTrigger" + phase + "2D", contact.b);
                SendTo(contact.b, "OnTrigger" + phase + "2D", contact.a);
            }
            else
            {
                SendTo(contact.a, "OnCollision" + phase + "2D", Collision(contact.b));
                SendTo(contact.b, "OnCollision" + phase + "2D", Collision(contact.a));
            }
        }

        private static Collision2D Collision(Collider2D other)
        {
            // Only the other collider is set here; Unity's Collision2D also carries contact
            // points, the relative velocity and the other rigidbody.
            Collision2D collision = new Collision2D();
            collision.collider = other;
            return collision;
        }

        // To the collider's object and, when it differs, its body's object.
        private static void SendTo(Collider2D receiver, string message, object argument)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject target = receiver.gameObject;
            Rigidbody2D body = receiver.attachedRigidbody;
            RenderSupport.Send(target, message, argument, false);
            if (body != null && body.gameObject != target)
            {
                RenderSupport.Send(body.gameObject, message, argument, false);
            }
        }

        /// <summary>
        /// Both distance and layerMask must be passed here, where Unity gives them defaults of
        /// infinity and the default raycast layers.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            int count = Mathf.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            Vector2 line = end - start;
            return Raycast(start, line, line.magnitude, layerMask);
        }

        // Hits sorted by distance. A ray starting inside a box hits it at distance 0; one starting
        // on its edge and leaving does not.
        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds box = collider.bounds;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                bool missed = false;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y;
                    float d = axis == 0 ? dir.x : dir.y;
                    float min = axis == 0 ? box.min.x : box.min.y;
                    float max = axis == 0 ? box.max.x : box.max.y;
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        missed |= o < min || o > max;
                        continue;
                    }
                    float near = ((d > 0f ? min : max) - o) / d;
                    float far = ((d > 0f ? max : min) - o) / d;
                    if (near > enter)
                    {
                        enter = near;
                    }
                    exit = Mathf.Min(exit, far);
                }
                if (missed || enter > exit || exit <= 1e-5f)
                {
                    continue;
                }
                if (enter < 0f)
                {
                    enter = 0f;
                }
                if (enter > distance)
                {
                    continue;
                }
                // Only collider and distance are filled; point, normal and fraction stay at their
                // defaults, whereas Unity sets them for every hit.
                RaycastHit2D hit = new RaycastHit2D();
                hit.collider = collider;
                hit.distance = enter;
                hits.Add(hit);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
    }
}
