// Stand-in for Unity's Rigidbody2D (the engine is not available here).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    // Moved by Physics2D.Simulate; position and rotation live on the transform.
    public class Rigidbody2D : Component
    {
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        private Vector2 linearVelocity;
        private Vector2 force;
        private float torque;
        private float angle;
        private bool sleeping;
        private bool moving;
        private Vector2 moveTarget;
        private bool turning;
        private float turnTarget;

        public Vector2 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
                sleeping = false;
            }
        }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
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

        // A solid box's moment of inertia, from the body's colliders.
        public float inertia
        {
            get
            {
                Vector3 size = Vector3.one;
                foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
                {
                    if (collider.attachedRigidbody == this)
                    {
                        size = collider.bounds.size;
                        break;
                    }
                }
                return mass * (size.x * size.x + size.y * size.y) / 12f;
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            sleeping = false;
            if (mode == ForceMode2D.Impulse)
            {
                linearVelocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            sleeping = false;
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += torque / inertia * Mathf.Rad2Deg;
            }
            else
            {
                this.torque += torque;
            }
        }

        // Takes effect at the next physics step, as in Unity.
        public void MovePosition(Vector2 position)
        {
            moving = true;
            moveTarget = position;
        }

        public void MoveRotation(float angle)
        {
            turning = true;
            turnTarget = angle;
        }

        public void Sleep()
        {
            sleeping = true;
            linearVelocity = Vector2.zero;
            angularVelocity = 0f;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        internal void Integrate(float dt)
        {
            if (moving)
            {
                position = moveTarget;
                moving = false;
            }
            if (turning)
            {
                rotation = turnTarget;
                turning = false;
            }
            if (bodyType == RigidbodyType2D.Static || sleeping)
            {
                force = Vector2.zero;
                torque = 0f;
                return;
            }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                linearVelocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                linearVelocity *= 1f / (1f + drag * dt);
                angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
                angularVelocity *= 1f / (1f + angularDrag * dt);
            }
            force = Vector2.zero;
            torque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                linearVelocity.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                linearVelocity.y = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularVelocity = 0f;
            }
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
