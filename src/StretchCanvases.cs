/*
 * Every frame forces each listed RectTransform to fill its parent exactly, with anchors spanning
 * the full parent and zero offsets.
 */
using System.Collections.Generic;
using UnityEngine;

public class StretchCanvases : MonoBehaviour
{
	public List<RectTransform> rects;

    void Update ()
    {
        for (int i = 0; i < rects.Count; i++)
        {
            rects[i].anchorMin = Vector2.zero;
            rects[i].anchorMax = Vector2.one;

            rects[i].offsetMax = Vector2.zero;
            rects[i].offsetMin = Vector2.zero;
        }
    }
}
