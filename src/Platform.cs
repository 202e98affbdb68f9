using UnityEngine;

/// <summary>
/// Slides side to side between -range and range in fixed steps; the interpolation child draws it
/// between steps and carries its coin or powerup, and the player rides playerAnchor.
/// </summary>
public class Platform : MonoBehaviour
{
    public Transform interpolation;
    public Transform playerAnchor;
    public BoxCollider2D platformCollider;
    public float speed = 2f;
    public float range = 2f;
    public float enlargedScale = 1.5f;
    [HideInInspector] public PoolObject coin;
    [HideInInspector] public Powerup powerup;

    private float direction = 1f;
    private float staticX;
    private float staticTimer;
    private float enlargeTimer;
    private Vector3 lastPos;
    private Vector3 interpolationOffset;

    void Awake()
    {
        interpolationOffset = interpolation.position - transform.position;
    }

    /// <summary>
    /// Puts the platform at position, moving and at normal size, and returns what it carried to the
    /// pool.
    /// </summary>
    public void Place(Vector3 position)
    {
        ClearItems();
        transform.position = position;
        transform.localScale = Vector3.one;
        lastPos = position;
        interpolation.position = position + interpolationOffset;
        direction = Random.value < 0.5f ? -1f : 1f;
        staticTimer = 0f;
        enlargeTimer = 0f;
    }

    void ClearItems()
    {
        if (coin && coin.gameObject.activeSelf)
        {
            PoolManager.Instance.DeactivateFromPool(coin);
        }
        coin = null;
        // A collected powerup hides its icon and returns to the pool by itself when done; by
        // then the pool may have handed it to another platform.
        if (powerup && powerup.gameObject.activeSelf && powerup.powerupIcon.activeSelf && powerup.connectedPlatform == this)
        {
            PoolManager.Instance.DeactivateFromPool(powerup.poolObject);
        }
        powerup = null;
    }

    void FixedUpdate()
    {
        lastPos = transform.position;
        Vector3 pos = transform.position;
        if (staticTimer > 0f)
        {
            staticTimer -= Time.fixedDeltaTime;
            pos.x = Mathf.Lerp(pos.x, staticX, Time.fixedDeltaTime * 8f);
        }
        else
        {
            if (pos.x >= range)
            {
                direction = -1f;
            }
            else if (pos.x <= -range)
            {
                direction = 1f;
            }
            pos.x += direction * speed * Time.fixedDeltaTime;
        }
        transform.position = pos;

        float targetScale = 1f;
        if (enlargeTimer > 0f)
        {
            enlargeTimer -= Time.fixedDeltaTime;
            targetScale = enlargedScale;
        }
        Vector3 scale = transform.localScale;
        scale.x = Mathf.MoveTowards(scale.x, targetScale, Time.fixedDeltaTime * 4f);
        transform.localScale = scale;
    }

    void Update()
    {
        // A timed coin that ran out frees the platform for a new one.
        if (coin && !coin.gameObject.activeSelf)
        {
            coin = null;
        }
        float alpha = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
        interpolation.position = Vector3.Lerp(lastPos, transform.position, alpha) + interpolationOffset;
    }

    /// <summary>
    /// Moves the anchor to where the player landed (a teleport has already placed it), collects the
    /// coin and returns the anchor for the player to ride.
    /// </summary>
    public Transform PlayerLandedOnPlatform(Vector3 pos, bool teleported)
    {
        if (!teleported)
        {
            playerAnchor.position = pos;
        }
        if (coin)
        {
            PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_CollectCoin", null, coin.transform.position + new Vector3(0f, 0f, -1f));
            PoolManager.Instance.DeactivateFromPool(coin);
            coin = null;
            GameManager.Instance.ChangeCoins(Mathf.RoundToInt(MonetizationManager.Instance.coinMultiplier), true);
        }
        return playerAnchor;
    }

    /// <summary>
    /// True when pos is above the platform and within its width.
    /// </summary>
    public bool IsInsidePlatform(Vector3 pos)
    {
        float halfWidth = platformCollider.size.x * transform.lossyScale.x * 0.5f;
        return Mathf.Abs(pos.x - transform.position.x) <= halfWidth && pos.y >= transform.position.y;
    }

    public void Enlarge(float duration)
    {
        enlargeTimer = duration;
    }

    /// <summary>
    /// Stops the sliding for duration and holds the platform at x = offset.
    /// </summary>
    public void SetToStatic(float offset, float duration)
    {
        staticX = offset;
        staticTimer = duration;
    }
}
