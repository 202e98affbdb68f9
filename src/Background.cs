/*
 * Drives the layered backdrop. On start it subscribes to gameplay events, sets up each tile, sorts
 * sprites by depth into sortingOrder and starts the "Cycle" animation at a random point. Each
 * frame it copies bloomThreshold to the shared bloom effect, tints visible cached sprites by depth
 * and spins the sun/moon root from the animation's normalized time, which other components read
 * through GetNormalizedTime. CacheBackground is a context-menu step that fills these arrays and
 * caches child components.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class Background : MonoBehaviour
{
    /// <summary>
    /// Pairs a renderer with the world position recorded during caching; the tint depth comes from
    /// this stored position, not from the live transform.
    /// </summary>
    [System.Serializable]
    public class ColoredSprite
    {
        public SpriteRenderer sprite;
        public Vector3 position;
    }
    public Animator mainAnimator;

    public Color blendColor;
    public Transform sunMoonRoot;
    [HideInInspector]
    public float bloomThreshold;
    /// <summary>
    /// Depth range for tinting: a stored z at or below minLength keeps unchangedColor, and one at
    /// or above maxLength gets the full blendColor.
    /// </summary>
    public float minLength = -20f;
    public float maxLength = 70f;
    public BackgroundTile[] backgroundTiles;
    public SpriteRenderer[] sprites;
    public ColoredSprite[] coloredSprites;
    public float cycleSpeed = 1f;
    private Color unchangedColor = Color.white;
    private BloomOptimized bloom;
    private float dayLengthInSeconds;

    void Start ()
    {
        Messenger.AddListener<GameplayState>("Gameplay Event", new Callback<GameplayState>(OnGameEvent));
        bloom = GameManager.Instance.renderInfo.bloom;
        for (int i = 0; i < backgroundTiles.Length; i++)
        {
            backgroundTiles[i].Setup();
        }
        // Sorts by descending z, so the deepest sprite gets order 10 and nearer ones draw above
        // it; z values 5 and 1 give orders 10 and 11.
        sprites = (from sprite in sprites orderby -sprite.transform.position.z select sprite).ToArray();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].sortingOrder = i + 10;
        }
        // Starting at a random normalized time gives each run a different time of day.
        mainAnimator.Play("Cycle", 0, UnityEngine.Random.Range(0f, 1f));
        mainAnimator.speed = cycleSpeed;
    }

    void Update () 
    {
        bloom.threshold = bloomThreshold;
        for (int i = 0; i < coloredSprites.Length; i++)
        {
            if (coloredSprites[i].sprite.isVisible)
            {
                ColoredSprite coloredSprite = coloredSprites[i];
                // InverseLerp clamps to 0..1; with the default range, a stored z of 25 gives 0.5,
                // a colour halfway between white and blendColor.
                var blend = Mathf.InverseLerp(minLength, maxLength, coloredSprite.position.z); 
                coloredSprite.sprite.color = Color.Lerp(unchangedColor, blendColor, blend); 
            }

        }
        if (sunMoonRoot)
        {
            // One full cycle turns the root once clockwise; normalized time 0.25 gives -90
            // degrees.
            sunMoonRoot.rotation = Quaternion.Euler(0, 0, GetNormalizedTime() * -360f);
        }
    }

    public float GetNormalizedTime()
    {
        // The state's normalizedTime keeps growing past 1 as the clip loops, so subtracting the
        // whole part keeps only the progress of the current loop: 2.3 becomes 0.3, while exactly 1
        // stays 1.
        var normalizedTime = mainAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        if (normalizedTime > 1)
        {
            normalizedTime -= Mathf.FloorToInt(normalizedTime);
        }
        return normalizedTime;
    }

    private void OnGameEvent(GameplayState state)
    {
        // Unity's null check catches a destroyed component whose listener is still registered;
        // inactive backgrounds also ignore restarts.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        switch (state)
        {
            case GameplayState.restart:
                for (int i = 0; i < backgroundTiles.Length; i++)
                {
                    backgroundTiles[i].Restart();
                }
                break;
        }
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<GameplayState>("Gameplay Event", new Callback<GameplayState>(OnGameEvent));
    }

    [ContextMenu("Cache Background")]
    public void CacheBackground()
    {
        backgroundTiles = GetComponentsInChildren<BackgroundTile>();
        for (int i = 0; i < backgroundTiles.Length; i++)
        {
            backgroundTiles[i].Cache();
            backgroundTiles[i].Setup();
        }
        List<ColoredSprite> coloredSprites = new List<ColoredSprite>();
        sprites = GetComponentsInChildren<SpriteRenderer>();
        // Uses the same depth order as Start, so the cached sortingOrder values match what Start
        // assigns at runtime.
        sprites = (from sprite in sprites orderby - sprite.transform.position.z select sprite).ToArray();
        for (int i = 0; i < sprites.Length; i++)
        {
            // SkipColor sprites get a sort order but no tint; SunMoon sprites get neither here and
            // are left out of coloredSprites.
            var skipColor = sprites[i].CompareTag("SkipColor");
            var sunMoon = sprites[i].CompareTag("SunMoon");
            if (skipColor)
            {
                sprites[i].sortingOrder = i + 10;
            }
            else if (!sunMoon)
            {
                sprites[i].sortingOrder = i + 10;
                ColoredSprite coloredSprite = new ColoredSprite();
                coloredSprite.sprite = sprites[i];
                coloredSprite.position = sprites[i].transform.position;
                coloredSprites.Add(coloredSprite);
            }
        }
        this.coloredSprites = coloredSprites.ToArray();
        // Each remaining child component type is told to store its own references.
        var particles = transform.GetComponentsInChildren<BackgroundParticle>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].CacheParticle();
        }
        var sunmoons = transform.GetComponentsInChildren<SunMoon>();
        for (int i = 0; i < sunmoons.Length; i++)
        {
            sunmoons[i].Cache();
        }
        var backgroundSprites = transform.GetComponentsInChildren<BackgroundSprite>();
        for (int i = 0; i < backgroundSprites.Length; i++)
        {
            backgroundSprites[i].Cache();
        }
        var backgroundLights = transform.GetComponentsInChildren<BackgroundLights>();
        for (int i = 0; i < backgroundLights.Length; i++)
        {
            backgroundLights[i].Cache();
        }
        var backgroundRandoms = transform.GetComponentsInChildren<BackgroundSpriteRandom>();
        for (int i = 0; i < backgroundRandoms.Length; i++)
        {
            backgroundRandoms[i].Cache();
        }
    }
}
