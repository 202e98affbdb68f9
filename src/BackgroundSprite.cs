/*
 * Places one backdrop sprite relative to the background camera and animates it. Position snaps the
 * sprite to a screen edge, or to the camera aim's start height, at the sprite's depth. It also
 * records that spot for Restart and picks random tilt and sway values. Tick is called each frame
 * by the owning tile: it sways visible sprites around z and lifts offscreen ones that fell below
 * the view to just above it.
 */
using UnityEngine;

public class BackgroundSprite : MonoBehaviour
{
    public enum Alignment
    {
        left,
        right,
        bottom,
        none
    }
    public SpriteRenderer spriteRenderer;
    public bool repositionWhenOffScreen;
    public bool keepRotation;
    public float height;
    public Alignment alignment;
    public float xOffset;
    public float yOffset;
    public float randXRotation;
    public float zAnimation;
    private Vector3 startPos;
    private CameraAim cameraAim;
    private Camera backgroundCamera;

    private void Awake()
    {
        backgroundCamera = GameManager.Instance.renderInfo.backgroundCamera;
    }
    public void Position(Vector3 position)
    {
        // Position also runs in edit mode through caching, where Awake has not set the camera, so
        // the camera is then looked up by name.
        if (!backgroundCamera)
        {
            backgroundCamera = GameObject.Find("BackgroundCamera").GetComponent<Camera>();
        }
        if (!cameraAim)
        {
            if (Application.isPlaying)
            {
                cameraAim = LevelManager.Instance.cameraAim;
            }
            else
            {
                cameraAim = FindObjectOfType<CameraAim>();
            }
        }

        // Viewport points are converted at the sprite's z distance from the camera, so the edges
        // match its depth.
        var zDistance = (position - backgroundCamera.transform.position).z;
        var cameraLeft = backgroundCamera.ViewportToWorldPoint(new Vector3(0, 0, zDistance)).x;
        var cameraRight = backgroundCamera.ViewportToWorldPoint(new Vector3(1, 0, zDistance)).x;
        var cameraBottom = cameraAim.GetStartPos().y;

        var tempPosition = position;
        if (alignment == Alignment.left)
        {
            tempPosition.x = cameraLeft - xOffset;
        }
        else if (alignment == Alignment.right)
        {
            tempPosition.x = cameraRight + xOffset;
        }
        else if (alignment == Alignment.bottom)
        {
            tempPosition.y = cameraBottom + yOffset;
        }
        transform.position = tempPosition;

        startPos = transform.position;

        if (!keepRotation)
        {
            transform.rotation = Quaternion.Euler(UnityEngine.Random.Range(-randXRotation, randXRotation), transform.localEulerAngles.y, transform.localEulerAngles.z);
        }
        // A per-sprite phase and rate keep swaying sprites out of step.
        timeOffset = UnityEngine.Random.Range(0f, 10f);
        frequency = UnityEngine.Random.Range(1f, 2f);
    }
    private float timeOffset = 0;
    private float frequency = 0;
    public void Tick()
    {
        if (spriteRenderer.isVisible)
        {
            if (zAnimation != 0 && !keepRotation)
            {
                // The step is scaled by deltaTime*50 and accumulated into the rotation; with
                // zAnimation 1 at 60 fps it is at most about 0.33 degrees per frame, swinging with
                // the sine.
                var rot = Mathf.Sin((Time.time + timeOffset) * frequency) * (zAnimation * 0.4f) * Time.deltaTime * 50;
                transform.rotation *= Quaternion.Euler(0f, 0f, rot);
            }
        }
        else if (repositionWhenOffScreen)
        {
            Vector3 position = transform.position;
            var zDistance = (position - backgroundCamera.transform.position).z;
            float bottom = backgroundCamera.ViewportToWorldPoint(new Vector3(0, 0, zDistance)).y;
            // Fires once the sprite's top (y plus height) is below the view's bottom edge at its
            // depth; the sprite then moves to height above the top edge, so it scrolls back into
            // view.
            if (bottom > position.y + height)
            {
                position.y = backgroundCamera.ViewportToWorldPoint(new Vector3(0, 1, zDistance)).y + height;
                transform.position = position;


            }
        }
    }

    public void Restart()
    {
        if (repositionWhenOffScreen)
        {
            transform.position = startPos;
        }
    }

    public void Cache()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
}
