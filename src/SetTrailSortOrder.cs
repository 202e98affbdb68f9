/*
 * Applies an inspector-set sorting order and layer to the sibling TrailRenderer at Start.
 */
using UnityEngine;

public class SetTrailSortOrder : MonoBehaviour
{
	public int sortOrder;
	public string sortLayer;
	
	void Start ()
    {
        TrailRenderer trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.sortingOrder = sortOrder;
        trailRenderer.sortingLayerName = sortLayer;
    }
}
