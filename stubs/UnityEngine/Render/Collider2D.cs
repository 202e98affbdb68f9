// Stand-in for Unity's 2D colliders and their contact records (the engine is not available here).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The nearest Rigidbody2D on this object or a parent; none means a static collider.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // World-aligned box around the collider's shape, placed by the transform.
        public virtual Bounds bounds
        {
            get { return Box(offset, Vector2.zero); }
        }

        protected Bounds Box(Vector2 center, Vector2 size)
        {
            Vector3 first = transform.TransformPoint(new Vector3(center.x - size.x * 0.5f, center.y - size.y * 0.5f, 0f));
            Bounds box = new Bounds(first, Vector3.zero);
            box.Encapsulate(transform.TransformPoint(new Vector3(center.x + size.x * 0.5f, center.y - size.y * 0.5f, 0f)));
            box.Encapsulate(transform.TransformPoint(new Vector3(center.x - size.x * 0.5f, center.y + size.y * 0.5f, 0f)));
            box.Encapsulate(transform.TransformPoint(new Vector3(center.x + size.x * 0.5f, center.y + size.y * 0.5f, 0f)));
            return box;
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Bounds box = bounds;
            return point.x >= box.min.x && point.x <= box.max.x && point.y >= box.min.y && point.y <= box.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get { return Box(offset, size); }
        }
    }

    // Treated as its square bounds by the physics stand-in.
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float worldRadius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
                Vector3 center = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
                return new Bounds(center, new Vector3(worldRadius * 2f, worldRadius * 2f, 0f));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        // Points from the other collider into this one: (0, 1) when landing on top.
        public Vector2 normal;
        public Collider2D collider;
        public Collider2D otherCollider;
    }

    public class Collision2D
    {
        // As in Unity, collider is the other object's collider and otherCollider is this one's.
        public Collider2D collider;
        public Collider2D otherCollider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;

        public Rigidbody2D rigidbody
        {
            get { return collider.attachedRigidbody; }
        }

        public Rigidbody2D otherRigidbody
        {
            get { return otherCollider.attachedRigidbody; }
        }

        // As in Unity, the other body's object when it has one, else the other collider's.
        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public int contactCount
        {
            get { return contacts.Length; }
        }

        public ContactPoint2D GetContact(int index)
        {
            return contacts[index];
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public float fraction;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public Rigidbody2D rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
