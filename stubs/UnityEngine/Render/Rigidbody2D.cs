// Stand-in for Unity's Rigidbody2D (the engine is not available here).
namespace UnityEngine
{
    // Moved by Physics2D.Simulate; position and rotation live on the transform.
    public class Rigidbody2D : Component
    {
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool simulated = true;
        private Vector2 linearVelocity;
        private float angle;
        private bool moving;
        private Vector2 moveTarget;

        public Vector2 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
            }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Degrees, not wrapped to 0..360 while the transform keeps the same turn, as in Unity.
        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                if (Mathf.Abs(Mathf.DeltaAngle(angle, z)) > 0.001f)
                {
                    angle = Mathf.DeltaAngle(0f, z);
                }
                return angle;
            }
            set
            {
                angle = value;
                transform.rotation = Quaternion.Euler(0f, 0f, value);
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                linearVelocity += force;
            }
        }

        // Takes effect at the next physics step, as in Unity.
        public void MovePosition(Vector2 position)
        {
            moving = true;
            moveTarget = position;
        }

        internal void Integrate(float dt)
        {
            if (moving)
            {
                position = moveTarget;
                moving = false;
            }
            linearVelocity += Physics2D.gravity * gravityScale * dt;
            if (linearVelocity != Vector2.zero)
            {
                position += linearVelocity * dt;
            }
            if (angularVelocity != 0f)
            {
                rotation += angularVelocity * dt;
            }
        }
    }
}
