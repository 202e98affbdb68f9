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
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get { return Box(offset, size); }
        }
    }

    public class Collision2D
    {
        // As in Unity, collider is the other object's collider.
        public Collider2D collider;

        public Rigidbody2D rigidbody
        {
            get { return collider.attachedRigidbody; }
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
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
