/*
 * Sets the render queue in Start, either on the shared material, which affects every user, or on
 * the renderer's own instance.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	public bool sharedMaterial;
	public int queue;
    private Material queueMaterial;
	
    void Start ()
    {
		if (sharedMaterial)
        {
			queueMaterial = GetComponent<Renderer>().sharedMaterial;
		}
        else
        {
			queueMaterial = GetComponent<Renderer>().material;
		}

		queueMaterial.renderQueue = queue;
	}
}
