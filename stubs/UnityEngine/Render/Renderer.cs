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
                    // A renderer with no material gets a new Standard one here, unlike Unity,
                    // where sharedMaterial is then null.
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

        public virtual Bounds bounds
        {
            // Taken from the transform's position and scale, while Unity uses the drawn geometry.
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
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        // No trail points are kept here, so there is nothing to clear.
        public void Clear()
        {
        }
    }
}
