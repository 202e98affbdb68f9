using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a camera: Setup renders one frame of it into a texture that the capture shows on target.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GrabFrame : MonoBehaviour
{
    public RawImage target;

    RenderTexture frame;

    public void Setup()
    {
        if (frame == null)
        {
            frame = new RenderTexture(Screen.width, Screen.height, 24);
        }

        Camera grabCamera = GetComponent<Camera>();
        grabCamera.targetTexture = frame;
        grabCamera.Render();
        grabCamera.targetTexture = null;
        target.texture = frame;
    }
}
