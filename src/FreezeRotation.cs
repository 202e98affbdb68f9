/*
 * Resets world rotation every frame to its value at Awake.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour
{
	private Quaternion rotation;
	void Awake ()
    {
        rotation = transform.rotation;	
	}
	
	void Update ()
    {
        transform.rotation = rotation;
	}
}
