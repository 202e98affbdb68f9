using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Setup renders one frame of grabCamera into a texture that the capture shows on target.
/// </summary>
public class GrabFrame : MonoBehaviour
{
    public Camera grabCamera;
    public RawImage target;

    RenderTexture frame;

    public void Setup()
    {
        if (frame == null)
        {
            frame = new RenderTexture(Screen.width, Screen.height, 24);
        }

        grabCamera.targetTexture = frame;
        grabCamera.Render();
        grabCamera.targetTexture = null;
        target.texture = frame;
    }
}
