/*
 * Moves the camera rig toward an aim target each frame. The rig never goes below the score-based
 * floor and, outside prestart, never moves down. Start fits the orthographic size to the screen
 * aspect and offsets the camera inside the rig. Update also turns both cameras off behind a
 * settled fullscreen menu.
 */
using UnityEngine;

public class CameraAim : MonoBehaviour
{

    public Camera cam, backgroundCam;
    public Transform aimTarget;
    public float menuZoomRation = 0.5f;
    public Transform triggerTransform;
    bool restarted = false;
    private Vector3 startPos;
    private float resolutionOffsetY;

    void Start()
    {
        float bottomScreen = cam.ViewportToWorldPoint(new Vector3(0.5f, 0, 0f)).y;
        // Keeps the visible width of a 0.75 aspect. Size 5 at 9:16 (0.5625) gives offsetY 5 -
        // 6.667*0.5625 = 1.25, so the size becomes 6.25; wider screens shrink it.
        float currentRatio = cam.orthographicSize / 0.75f;
        float offsetY = cam.orthographicSize-(currentRatio*((float)Screen.width/Screen.height));
        cam.orthographicSize += offsetY;

        // The drop of the bottom edge caused by resizing, scaled by the UI scale factor and 0.6,
        // lifts the camera inside the rig.
        resolutionOffsetY = (bottomScreen - cam.ViewportToWorldPoint(new Vector3(0.5f, 0, 0f)).y) * UIManager.Instance.scaleFactor*0.6f;
        cam.transform.localPosition = new Vector3(0, resolutionOffsetY, 0);

        startPos = transform.position;
        triggerTransform.localPosition = new Vector3(0, -cam.orthographicSize, 0f);
    }

    void Update()
    {
        var activeMenu = UIManager.Instance.GetActiveMenu();
        if (activeMenu.menu != null)
        {
            if (activeMenu.menu.isFullscreenMenu && !UIManager.Instance.IsAnyMenuInTransition())
            {
                cam.enabled = false;
                backgroundCam.enabled = false;
            }
            else
            {
                cam.enabled = true;
                backgroundCam.enabled = true;
            }
        }
        else
        {
            cam.enabled = true;
            backgroundCam.enabled = true;
        }
        var targetPosition = aimTarget.position;
        // Score 3 and spacing 2 give a floor of 6; a target at 6.5 is under 7 and becomes 6.8.
        var minPositionByScore = GameplayManager.Instance.GetScore() * LevelManager.Instance.distanceBetweenPlatforms;

        if (targetPosition.y < minPositionByScore + 1)
        {
            targetPosition.y =  minPositionByScore + 0.8f;

        }
        var offset = Vector3.zero;

        switch (GameplayManager.Instance.currentState)
        {
            case GameplayState.prestart:
                if (!restarted)
                {
                    // Before the first Restart, the opening view stays fixed at y 1 whatever the
                    // aim target is.
                    targetPosition = new Vector3(0, 1, 0);
                }
                offset = new Vector3(0, -0.5f - resolutionOffsetY, 0);
                break;
            case GameplayState.end:
                
                break;
            case GameplayState.game:
            
                break;
        }
        targetPosition.z = -10f;
        targetPosition.x = 0;
        if (GameplayManager.Instance.currentState != GameplayState.prestart)
        {
            // Using the current y as the clamp minimum stops the rig from moving down once play
            // starts.
            targetPosition.y = Mathf.Clamp(targetPosition.y, transform.position.y, targetPosition.y);
        }
        // Lerp by deltaTime*8 eases toward the target, covering about 13% of the gap per frame at
        // 60 fps.
        transform.position = Vector3.Lerp(transform.position, targetPosition+offset, Time.deltaTime*8);


    }

    public Vector3 GetStartPos()
    {
        return startPos;
    }

    public void MoveToResurrectPlatform(Vector3 platformPos)
    {
        transform.position = new Vector3(transform.position.x, platformPos.y, transform.position.z);
    }

    public void Restart()
    {
        restarted = true;
        transform.position = startPos;
    }
}
