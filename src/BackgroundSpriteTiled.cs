/*
 * Keeps a repeating strip tiled upward as the view climbs. At start it slides toward a camera edge
 * by followPercentage and records that spot. Each frame it jumps up by skipTiles strip lengths
 * once its top leaves the bottom of the screen. A restart event puts it back at the recorded spot.
 */
using UnityEngine;


/*
 * Utilizzato per ipotetiche parti ripetitive da farsi negli sfondi
 */
public class BackgroundSpriteTiled : MonoBehaviour
{
    public enum Alignment
    {
        none,
        left,
        right,
    }
    [Range(0f, 1f)]
    public float followPercentage;
    public Alignment alignment;
    public float yLength;
    public float xOffset;

    private Vector3 startPos;
    private Camera backgroundCamera;
    public int skipTiles = 2;

    void Start()
    {
        Messenger.AddListener<GameplayState>("Gameplay Event", new Callback<GameplayState> (OnGameplayEvent));

        backgroundCamera = GameManager.Instance.renderInfo.backgroundCamera;
        var zDistance = (transform.position - backgroundCamera.transform.position).z;
        var cameraLeft = backgroundCamera.ViewportToWorldPoint(new Vector3(0, 0, zDistance)).x;
        var cameraRight = backgroundCamera.ViewportToWorldPoint(new Vector3(1, 0, zDistance)).x;
        var tempPosition = transform.position;
        if (alignment == Alignment.left)
        {
            // followPercentage blends between its placed x (0) and the camera's left edge minus
            // xOffset (1); 0.5 lands halfway between them.
            tempPosition.x = Mathf.Lerp(transform.position.x, cameraLeft - xOffset, followPercentage);
        }
        else if (alignment == Alignment.right)
        {
            tempPosition.x = Mathf.Lerp(transform.position.x, cameraRight + xOffset, followPercentage);
        }
        transform.position = tempPosition;
        startPos = transform.position;
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<GameplayState>("Gameplay Event", new Callback<GameplayState>(OnGameplayEvent));
    }

    void Update()
    {
        // A screen y below 0 means the strip's top, yLength above its pivot, has gone under the
        // bottom of the screen.
        var y = backgroundCamera.WorldToScreenPoint(transform.position  + new Vector3(0, yLength, 0)).y;
        if (y < 0)
        {
            // With skipTiles 2, two stacked copies leapfrog, each jumping over the other.
            transform.position = transform.position + new Vector3(0, yLength * skipTiles, 0);
        }
    }

    private void Restart()
    {
        transform.position = startPos;
    }

    void OnGameplayEvent(GameplayState state)
    {
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        switch (state)
        {
            case GameplayState.restart:
                Restart();
                break;
        }
    }
}
