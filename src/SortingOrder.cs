/*
 * Applies an inspector-set sorting layer and order in Awake to the first renderer found on this
 * object, checked in the order mesh, skinned mesh, line, then particle system.
 */
using UnityEngine;
using TMPro;

public class SortingOrder : MonoBehaviour
{
    public string sortLayer;
	public int sortOrder;

    private SkinnedMeshRenderer skinnedMeshRenderer;
    private MeshRenderer meshRenderer;
    private LineRenderer lineRenderer;
    private ParticleSystem particleRenderer;
    private TextMeshProUGUI labelRenderer;

    private void Awake()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        meshRenderer = GetComponent<MeshRenderer>();
        lineRenderer = GetComponent<LineRenderer>();
        particleRenderer = GetComponent<ParticleSystem>();

        // Only one renderer is set; an object with both a mesh and a line renderer gets only the
        // mesh renderer updated.
        if (meshRenderer != null)
        {
            meshRenderer.sortingLayerName = sortLayer;
            meshRenderer.sortingOrder = sortOrder;
        }
        else if (skinnedMeshRenderer != null)
        {
            skinnedMeshRenderer.sortingLayerName = sortLayer;
            skinnedMeshRenderer.sortingOrder = sortOrder;
        }
        else if (lineRenderer != null)
        {
            lineRenderer.sortingLayerName = sortLayer;
            lineRenderer.sortingOrder = sortOrder;
        }
        else if (particleRenderer != null)
        {
            // A ParticleSystem has no sorting properties of its own, so its sibling Renderer is
            // set instead.
            particleRenderer.GetComponent<Renderer>().sortingLayerName = sortLayer;
            particleRenderer.GetComponent<Renderer>().sortingOrder = sortOrder;
        }
    }
}
