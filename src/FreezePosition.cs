/*
 * Holds the object at its Awake world position after every Update.
 */
using UnityEngine;

public class FreezePosition : MonoBehaviour
{
    private Vector3 pos;
	
	void Awake ()
    {
        pos = transform.position;
	}
	
	void LateUpdate ()
    {
        transform.position = pos;
	}
}
