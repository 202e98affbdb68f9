using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps platformCount platforms stacked every distanceBetweenPlatforms above the bottom object
/// (step 0) and moves the ones the player has left behind to the top.
/// </summary>
public class LevelManager : Manager
{
    public static LevelManager Instance { get; private set; }

    public Platform platformPrefab;
    public CameraAim cameraAim;
    public int platformCount = 10;
    public float distanceBetweenPlatforms = 3f;
    // Platforms more than this many steps below the score (or the player, when higher, as in a
    // cannon flight) are moved to the top.
    public int platformsKeptBelow = 2;
    public float powerupChance = 0.1f;
    public float coinChance = 0.2f;
    public string coinName = "Coin";
    public List<string> powerupNames = new List<string>();

    private List<Platform> platforms = new List<Platform>();
    private int nextStep;

    public override void Initialize()
    {
        Instance = this;
    }

    public override void Startup()
    {
        for (int i = 0; i < platformCount; i++)
        {
            Platform platform = Instantiate(platformPrefab);
            platform.transform.SetParent(transform);
            platforms.Add(platform);
        }
    }

    public override void Tick()
    {
        int lowestKept = System.Math.Max(GameplayManager.Instance.GetScore(), Mathf.RoundToInt(cameraAim.aimTarget.position.y / distanceBetweenPlatforms)) - platformsKeptBelow;
        for (int i = 0; i < platforms.Count; i++)
        {
            if (GetStep(platforms[i]) < lowestKept)
            {
                PlacePlatform(platforms[i], nextStep);
                nextStep++;
            }
        }
    }

    /// <summary>
    /// Puts the platforms back on steps 1 to platformCount with new coins and powerups.
    /// </summary>
    public void Restart()
    {
        for (int i = 0; i < platforms.Count; i++)
        {
            PlacePlatform(platforms[i], i + 1);
        }
        nextStep = platforms.Count + 1;
    }

    int GetStep(Platform platform)
    {
        return Mathf.RoundToInt(platform.transform.position.y / distanceBetweenPlatforms);
    }

    void PlacePlatform(Platform platform, int step)
    {
        platform.Place(new Vector3(Random.Range(-platform.range, platform.range), step * distanceBetweenPlatforms, platform.transform.position.z));
        Vector3 itemPos = platform.interpolation.position + new Vector3(0f, 0.75f, 0f);
        float roll = Random.value;
        if (roll < powerupChance && powerupNames.Count > 0)
        {
            string powerupName = powerupNames[Random.Range(0, powerupNames.Count)];
            PoolObject item = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Powerup, powerupName, platform.interpolation, itemPos);
            platform.powerup = item.powerup;
            platform.powerup.connectedPlatform = platform;
        }
        else if (roll < powerupChance + coinChance)
        {
            platform.coin = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Coin, coinName, platform.interpolation, itemPos);
        }
    }

    /// <summary>
    /// The platform whose collider sits on colliderTransform, or null (the bottom object, walls).
    /// </summary>
    public Platform GetPlatform(Transform colliderTransform)
    {
        for (int i = 0; i < platforms.Count; i++)
        {
            if (platforms[i].transform == colliderTransform)
            {
                return platforms[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The amount platforms nearest above from, lowest first (from itself first with includeFrom),
    /// padded with null when fewer are above.
    /// </summary>
    public Platform[] GetClosestPlatforms(Platform from, int amount, bool includeFrom = false)
    {
        List<Platform> above = platforms.FindAll(p => p.transform.position.y > from.transform.position.y);
        above.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
        if (includeFrom)
        {
            above.Insert(0, from);
        }
        Platform[] closest = new Platform[amount];
        for (int i = 0; i < amount && i < above.Count; i++)
        {
            closest[i] = above[i];
        }
        return closest;
    }
}
