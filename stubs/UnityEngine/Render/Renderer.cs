// Stand-in for Unity's Renderer family (the engine is not available here).
namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        private Material shared;
        private Material instance;

        public Material sharedMaterial
        {
            get
            {
                if (shared == null)
                {
                    shared = new Material(Shader.Find("Standard"));
                }
                return shared;
            }
            set
            {
                shared = value;
                instance = null;
            }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = new Material(sharedMaterial);
                    shared = instance;
                }
                return instance;
            }
            set
            {
                shared = value;
                instance = value;
            }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { material = value.Length > 0 ? value[0] : null; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Abs(transform.lossyScale)); }
        }

        // Seen when enabled in an active hierarchy and inside the view of an enabled camera.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds box = bounds;
                foreach (Camera camera in Camera.allCameras)
                {
                    if (camera.Sees(box, gameObject.layer))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        private Vector2 setSize;
        private bool sizeSet;

        public Vector2 size
        {
            get
            {
                if (sizeSet)
                {
                    return setSize;
                }
                return sprite != null ? (Vector2)sprite.bounds.size : Vector2.one;
            }
            set
            {
                setSize = value;
                sizeSet = true;
            }
        }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = sprite.bounds;
                return new Bounds(transform.TransformPoint(local.center), Abs(Vector3.Scale(local.size, transform.lossyScale)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float widthMultiplier = 1f;
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] newPositions)
        {
            positions = (Vector3[])newPositions.Clone();
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public float widthMultiplier = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        // No trail points are kept here, so there is nothing to clear.
        public void Clear()
        {
        }
    }
}
