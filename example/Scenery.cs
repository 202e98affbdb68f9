// The host's part for the scenery: what the background prefabs and the two scenes hold for the
// background, bloom, font and small components.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class Example
{
    /// <summary>
    /// BuildBackground fills this list while RegisterResources builds the background prefabs. The
    /// Startup CacheBackgrounds step empties it after caching each one, so each launch caches the
    /// prefabs it registered.
    /// </summary>
    static readonly List<Background> backgroundPrefabs = new List<Background>();

    /// <summary>Runs an editor step once the scene is up (the editor has the scene open).</summary>
    public class EditorStep : MonoBehaviour
    {
        public Action run;

        void Awake()
        {
            // Awake runs the step once for this component.
            run();
        }
    }

    static partial void BuildBackground(Background background)
    {
        Transform root = background.transform;
        // Ocean is told apart by the prefab name, which RegisterResources takes from the
        // Background enum value.
        bool ocean = background.name == "Ocean";
        background.mainAnimator.SetStateLength("Cycle", 60f);
        background.blendColor = ocean ? new Color(0.2f, 0.4f, 0.7f) : new Color(0.5f, 0.6f, 0.9f);
        // The z values layer the pieces from back to front: sky 60, sun or moon 50, mountains or
        // reef 40, lights 39, particles 35, tile 30, trees or kelp 20, bush 10.
        SceneSprite("Sky", root, new Vector3(0f, 0f, 60f), new Vector3(12f, 40f, 1f)).tag = "SkipColor";
        SpriteRenderer sun = background.sunMoonRoot.gameObject.AddComponent<SpriteRenderer>();
        sun.tag = "SunMoon";
        // sunMoonRoot was created by Wire before this method runs.
        background.sunMoonRoot.position = new Vector3(0f, 3f, 50f);
        SunMoon sunMoon = sun.gameObject.AddComponent<SunMoon>();
        sunMoon.tintAlpha = true;
        sunMoon.to = 180f;
        SceneSprite(ocean ? "Reef" : "Mountains", root, new Vector3(0f, -2f, 40f), new Vector3(8f, 3f, 1f));
        BackgroundLights lights = Add<BackgroundLights>("Lights", root);
        lights.background = background;
        lights.alpha = 0.8f;
        lights.randomColors = new List<Color> { new Color(1f, 0.9f, 0.3f), new Color(1f, 0.6f, 0.2f) };
        // Three small lights sit at x -1, 0 and 1 under the lights object.
        for (int i = 0; i < 3; i++)
        {
            SceneSprite("Light" + i, lights.transform, new Vector3(i - 1f, -2f, 39f), Vector3.one * 0.2f).tag = "SkipColor";
        }
        BackgroundTile tile = Add<BackgroundTile>("Tile", root);
        tile.transform.position = new Vector3(0f, 0f, 30f);
        tile.zRange = new Vector2(-5f, 5f);
        // One cloud is aligned left and one right, and both reposition when off screen.
        foreach (BackgroundSprite.Alignment alignment in new[] { BackgroundSprite.Alignment.left, BackgroundSprite.Alignment.right })
        {
            BackgroundSprite cloud = SceneSprite("Cloud_" + alignment, tile.transform, new Vector3(0f, 2f, 30f), new Vector3(2f, 1f, 1f)).gameObject.AddComponent<BackgroundSprite>();
            cloud.alignment = alignment;
            cloud.xOffset = -1f;
            cloud.height = 1f;
            cloud.zAnimation = 5f;
            cloud.repositionWhenOffScreen = true;
        }
        BackgroundSprite hills = SceneSprite("Hills", tile.transform, new Vector3(0f, 0f, 30f), new Vector3(6f, 2f, 1f)).gameObject.AddComponent<BackgroundSprite>();
        hills.alignment = BackgroundSprite.Alignment.bottom;
        hills.yOffset = -2f;
        hills.keepRotation = true;
        BackgroundSpriteTiled trees = SceneSprite(ocean ? "Kelp" : "Trees", root, new Vector3(0f, -4f, 20f), new Vector3(2f, 10f, 1f)).gameObject.AddComponent<BackgroundSpriteTiled>();
        trees.alignment = BackgroundSpriteTiled.Alignment.left;
        trees.followPercentage = 0.5f;
        // yLength 10 matches the sprite's y scale of 10.
        trees.yLength = 10f;
        SceneSprite("Bush", root, new Vector3(1f, -3f, 10f), Vector3.one).gameObject.AddComponent<BackgroundSpriteRandom>();
        BackgroundParticle particle = Add<BackgroundParticle>(ocean ? "Bubbles" : "Fireflies", root);
        particle.transform.position = new Vector3(0f, 0f, 35f);
        ParticleSystem.EmissionModule emission = particle.gameObject.AddComponent<ParticleSystem>().emission;
        // Emits 40 particles per second. The spawn curve rises from 0 to 1 at 0.5 and falls back
        // to 0 at 1.
        emission.rateOverTime = 40f;
        particle.gameObject.AddComponent<ParticleSystemRenderer>();
        particle.background = background;
        particle.spawnCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        backgroundPrefabs.Add(background);
    }

    static SpriteRenderer SceneSprite(string name, Transform parent, Vector3 position, Vector3 scale)
    {
        SpriteRenderer sprite = Add<SpriteRenderer>(name, parent);
        // Position is set in world space, so a child keeps these coordinates whatever its parent's
        // position.
        sprite.transform.position = position;
        sprite.transform.localScale = scale;
        return sprite;
    }

    static partial void BuildScenery(string scene)
    {
        if (scene == "Splash")
        {
            // The splash scene gets only the font handler: a main font asset with one fallback
            // asset, plus a separate font for ZH.
            FontHandler font = Add<FontHandler>("FontHandler", null);
            font.fontAsset = new TMP_FontAsset { name = "Main SDF" };
            font.fontAsset.fallbackFontAssets.Add(new TMP_FontAsset { name = "Symbols SDF" });
            font.fontFallbacks = new List<FontHandler.FontFallback> { new FontHandler.FontFallback { languageCode = LanguageCode.ZH, languageFont = "NotoSansSC SDF" } };
            return;
        }
        // The editor's Cache Background, run with the scene's cameras in place.
        Add<EditorStep>("CacheBackgrounds", null).run = () =>
        {
            // Runs once when the step's Awake fires, then empties the list.
            foreach (Background prefab in backgroundPrefabs)
            {
                prefab.CacheBackground();
            }
            backgroundPrefabs.Clear();
        };
        Add<FpsChecker>("FpsChecker", null);
        BottomShadow shadow = Add<BottomShadow>("BottomShadow", null);
        shadow.transform.position = new Vector3(0f, 0.5f, 0f);
        Add<SpriteRenderer>("Shadow", shadow.transform);
        // StretchCanvases and its SafeArea rect go under UI, which must already exist.
        StretchCanvases stretch = Add<StretchCanvases>("StretchCanvases", UI.transform);
        stretch.rects = new List<RectTransform> { Add<RectTransform>("SafeArea", UI.transform) };
    }
}
