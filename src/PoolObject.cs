/*
 * Setup records the parent, rotation and scale; Reset restores them, reparents the object and
 * deactivates it for reuse, so Setup must run first.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
	public Rigidbody2D objectRigidbody;
    public Powerup powerup;

    Transform objectRoot;
    Quaternion startRot;
    Vector3 startScale;

    public void Setup ()
    {
        objectRoot = transform.parent;
        startRot = transform.rotation;
        startScale = transform.localScale;
    }

    public void Reset ()
    {
        transform.rotation = startRot;
        transform.localScale = startScale;

        transform.SetParent(objectRoot);
        gameObject.SetActive(false);
    }
}
