/*
 * Copies a target's position plus a fixed offset every frame, finding the target by name in Start
 * when none is assigned.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform target;
    public string targetName;
    public Vector3 offset;

    void Start ()
    {
        if (!target)
        {
            target = GameObject.Find(targetName).transform;
        }
    }
	
	void Update ()
    {
        if (target)
        {
            transform.position = target.position + offset;
        }
    }
}
