/*
 * Checks the presentation layer. This covers the day-night Background cycle and its tinting,
 * sprite recycling and placement, window lights, the sun and moon, particles, bloom and
 * conserve-energy mode. It also covers the language swap, the splash screen and a set of small
 * helper components. The static import of Example brings in Launch, Run, Frame, Tap, Add, UI, Host
 * and Dt. Most tests start with Fresh, which wipes prefs, forces English and launches. At freezes
 * the Background animator at a chosen point in the cycle and runs one frame, so the components
 * that read the cycle update from that point and then stay there while later Run calls go on.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example;

public class SceneryTests
{
    static Background Bg => One<Background>();
    static BloomOptimized Bloom => GameManager.Instance.renderInfo.bloom;
    static Menu_PlayScreen PlayScreen => UI.GetActiveMenu().menu.GetComponent<Menu_PlayScreen>();
    static bool Conserve => GameManager.Instance.conserveEnergy;
    static Transform Player => GameObject.Find("Player").transform;
    /// <summary>
    /// Returns the first loaded object of the type, or null when there is none.
    /// </summary>
    static T One<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// GameObject.Find returns null for a missing name, so the GetComponent call then throws.
    /// </summary>
    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    static void Fresh()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Language.SwitchLanguage(LanguageCode.EN);
        Launch();
    }

    // Holds the cycle at t, then runs one frame.
    static void At(float t)
    {
        // Speed 0 keeps the cycle where it is placed, so later frames see a fixed time.
        Bg.mainAnimator.speed = 0f;
        // Normalized time wraps around, so At(2.3f) reads back as 0.3.
        Bg.mainAnimator.Play("Cycle", 0, t);
        Frame();
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).sqrMagnitude < 1e-6f);

    static void Near(Color expected, Color actual) => Near(new Vector3(expected.r, expected.g, expected.b), new Vector3(actual.r, actual.g, actual.b));

    static bool Bloomed()
    {
        // Clears the bloom texture so that a set texture after the frame can only come from bloom
        // having rendered in it.
        Bloom.fastBloomMaterial.SetTexture("_Bloom", null);
        Frame();
        return Bloom.fastBloomMaterial.GetTexture("_Bloom") != null;
    }

    static void Slow(float seconds)
    {
        // Steps fixed frames at 45 per second; 8 seconds comes to about 360 frames.
        for (float t = 0f; t < seconds; t += 1f / 45f)
        {
            Host.Frame(1f / 45f);
        }
    }

    [Fact]
    public void BackgroundRunsTheCycleFromARandomPoint()
    {
        Fresh();
        Background bg = Bg;
        float start = bg.GetNormalizedTime();
        // The cycle starts at a random point no earlier than 0.02.
        Assert.InRange(start, 0.02f, 1f);
        // The sprites are listed farthest first, that is, by descending z.
        Assert.Equal(bg.sprites.OrderBy(s => -s.transform.position.z), bg.sprites);
        // Their sorting orders run one by one from 10 upward in list order.
        Assert.Equal(Enumerable.Range(10, bg.sprites.Length), bg.sprites.Select(s => s.sortingOrder));
        bg.bloomThreshold = 0.42f;
        Run(6f);
        float t = bg.GetNormalizedTime();
        // Six seconds advance the cycle by 0.1, so a full cycle takes 60 seconds.
        Assert.Equal((start + 0.1f) % 1f, t, 2);
        // The sun and moon root turns a full -360 degrees over one cycle.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, t * -360f), bg.sunMoonRoot.rotation) < 0.1f);
        // The background passes its bloom threshold on to the bloom effect.
        Assert.Equal(0.42f, Bloom.threshold);
        Near(Color.Lerp(Color.white, bg.blendColor, 60f / 90f), Find<SpriteRenderer>("Mountains").color);
    }

    [Fact]
    public void TintUsesCachedClampedDepthAndCacheSkipsSunMoon()
    {
        Fresh();
        SpriteRenderer sun = One<SunMoon>().sprite, cloud = Find<SpriteRenderer>("Cloud_left"), hidden = Find<SpriteRenderer>("Mountains");
        Color tint = cloud.color, red = new Color(1f, 0f, 0f);
        // Moving the cloud 30 further away leaves its tint unchanged, which shows the depth is
        // read from a cache.
        cloud.transform.position += new Vector3(0f, 0f, 30f);
        // A cached depth of 100 lies beyond the range, and is clamped to give the full blend
        // color.
        Bg.coloredSprites.First(c => c.sprite.name == "Trees").position = new Vector3(0f, 0f, 100f);
        // A disabled sprite is skipped and keeps its red.
        hidden.enabled = false;
        hidden.color = red;
        At(2.3f);
        Near(tint, cloud.color);
        Near(Bg.blendColor, Find<SpriteRenderer>("Trees").color);
        Near(red, hidden.color);
        Assert.Equal(0.3f, Bg.GetNormalizedTime(), 3);
        // CacheBackground leaves the SunMoon sprite's order alone, so 99 survives, while the
        // hidden sprite gets order 12.
        sun.sortingOrder = 99;
        Bg.CacheBackground();
        Assert.Equal(new[] { 99, 12 }, new[] { sun.sortingOrder, hidden.sortingOrder });
        // Exactly these six sprites are tinted.
        Assert.Equal(new[] { "Bush", "Cloud_left", "Cloud_right", "Hills", "Mountains", "Trees" }, Bg.coloredSprites.Select(c => c.sprite.name).OrderBy(n => n));
    }

    [Fact]
    public void RoundRecyclesSpritesUpAndRestartPutsThemBack()
    {
        Fresh();
        Transform cloud = Find<Transform>("Cloud_left"), trees = Find<Transform>("Trees");
        Vector3 cloudStart = cloud.position, treesStart = trees.position;
        // Example.Round(8) plays a round, during which the sprites are moved up as the view
        // climbs.
        Round(8);
        Assert.True(cloud.position.y > cloudStart.y + 10f);
        Assert.True(trees.position.y > treesStart.y);
        PlayAgain();
        // Play again puts every recycled sprite back at its exact start position.
        Assert.Equal(cloudStart, cloud.position);
        Assert.Equal(treesStart, trees.position);
    }

    [Fact]
    public void SpritesAlignSwayAndMoveAboveWhenBelow()
    {
        Fresh();
        Transform cloud = Find<Transform>("Cloud_left");
        // The two clouds sit mirrored at ±1.8125 and the trees at -1.40625.
        Assert.Equal(new[] { -1.8125f, 1.8125f, -1.40625f }, new[] { "Cloud_left", "Cloud_right", "Trees" }.Select(n => Find<Transform>(n).position.x));
        Assert.Equal(Example.CameraAim.GetStartPos().y - 2f, Find<Transform>("Hills").position.y, 3);
        Quaternion turned = cloud.rotation;
        Frame();
        // One frame is enough to change the cloud's rotation, which shows the sway.
        Assert.True(Quaternion.Angle(turned, cloud.rotation) > 0f);
        Camera cam = GameManager.Instance.renderInfo.backgroundCamera;
        // Placed 7 below the camera at depth 30, out of view.
        cloud.position = new Vector3(-1.8f, cam.transform.position.y - 7f, 30f);
        Frame();
        // It moves to one unit above the top of the view at its own depth.
        Assert.Equal(cam.ViewportToWorldPoint(new Vector3(0f, 1f, 30f)).y + 1f, cloud.position.y, 3);
        Transform trees = Find<Transform>("Trees");
        trees.position = new Vector3(0f, -40f, 20f);
        Frame();
        // Trees put at -40 are lifted to -20.
        Assert.Equal(-20f, trees.position.y, 3);
        // A perspective camera measures the view at the cloud's distance from it.
        cam.orthographic = false;
        cloud.position = new Vector3(-1.8f, cam.transform.position.y - 40f, 30f);
        Frame();
        // The viewport depth here is the distance from the camera, 30 minus the camera's z, rather
        // than the plain z.
        Assert.Equal(cam.ViewportToWorldPoint(new Vector3(0f, 1f, 30f - cam.transform.position.z)).y + 1f, cloud.position.y, 3);
    }

    [Fact]
    public void LightsShowInsideTheWindowOneAtATime()
    {
        Fresh();
        SpriteRenderer[] lights = One<BackgroundLights>().lightSprites;
        // All lights start hidden at alpha 0.8, in one of two green shades.
        Assert.All(lights, l => Assert.True(!l.enabled && l.color.a == 0.8f && (l.color.g == 0.9f || l.color.g == 0.6f)));
        System.Func<int> on = () => lights.Count(l => l.enabled);
        // At 0.35 of the cycle the window has not opened, and five seconds of frames turn nothing
        // on.
        At(0.35f);
        Run(5f);
        Assert.Equal(0, on());
        At(0.36f);
        int last = 0;
        // Inside the window, the count of lit lights grows by at most one per frame until all
        // three are on.
        Run(30f, () =>
        {
            Assert.InRange(on() - last, 0, 1);
            last = on();
            return last == 3;
        });
        Assert.Equal(3, on());
        At(0.6f);
        // At 0.6 the window has closed and the lights go out.
        Run(30f, () => on() == 0);
        Assert.Equal(0, on());
    }

    [Fact]
    public void SunMoonAndParticleRateFollowTheCycle()
    {
        Fresh();
        SunMoon sun = One<SunMoon>();
        ParticleSystem particle = One<BackgroundParticle>().particle;
        At(1f / 6f);
        // At a sixth of the cycle the sun is scaled 4/3 with alpha 2/3.
        Assert.Equal(4f / 3f, sun.transform.localScale.x, 3);
        Assert.Equal(2f / 3f, sun.sprite.color.a, 3);
        sun.invertScale = true;
        At(0.25f);
        // At a quarter of the cycle the emission rate is 20, and at half it is 40.
        Assert.Equal(20f, particle.emission.rateOverTime.constant, 3);
        Assert.Equal(0.5f, sun.sprite.color.a, 3);
        At(1f / 6f);
        // With invertScale on, the same point gives 5/3.
        Assert.Equal(5f / 3f, sun.transform.localScale.x, 3);
        At(0.5f);
        Assert.Equal(40f, particle.emission.rateOverTime.constant, 3);
    }

    [Fact]
    public void RandomSpritesShowSevenInTenAndReroll()
    {
        Fresh();
        // Two hundred sprites are enough for the share shown, about seven in ten, to land between
        // 120 and 160.
        List<SpriteRenderer> sprites = Enumerable.Range(0, 200).Select(i => Add<SpriteRenderer>("Flower", null)).ToList();
        sprites.ForEach(s => s.gameObject.AddComponent<BackgroundSpriteRandom>().Cache());
        Frame();
        Assert.InRange(sprites.Count(s => s.enabled), 120, 160);
        // Deactivating half shows that only active sprites reroll on restart.
        sprites.Take(100).ToList().ForEach(s => s.gameObject.SetActive(false));
        bool[] before = sprites.Select(s => s.enabled).ToArray();
        // The restart event rerolls the active sprites, so their on/off pattern changes, while the
        // inactive ones keep theirs.
        Messenger.Broadcast("Gameplay Event", GameplayState.restart);
        Assert.Equal(before.Take(100), sprites.Take(100).Select(s => s.enabled));
        Assert.NotEqual(before.Skip(100), sprites.Skip(100).Select(s => s.enabled));
    }

    [Fact]
    public void BloomFadesInOnPlayOutBehindPopups()
    {
        Fresh();
        // The quad is sized to a 1080 by 1920 screen, 12.5 units tall.
        Assert.Equal(new Vector3(12.5f * 1080f / 1920f, 12.5f, 1f), Bloom.quad.transform.localScale);
        Assert.Equal(1.3f, Bloom.intensity);
        Assert.True(Bloomed());
        Tap(PlayScreen.OnClickJump);
        UI.PopIn("POPUP_OPTIONS", false);
        // Half a second after the jump, with the options popup up, bloom is still rendering.
        Run(0.5f);
        // The round is recorded, which keeps bloom on; once paused it fades out.
        Assert.True(Bloomed());
        // Pausing the recorder lets bloom fade out within two seconds.
        Recorder.Instance.Pause();
        Run(2f);
        Assert.False(Bloomed());
    }

    [Fact]
    public void ConserveEnergyCopiesPlainlyAndDisableReleases()
    {
        Fresh();
        UI.PopIn("POPUP_OPTIONS", false);
        // Turning conserve on disables bloom.
        Tap(One<Popup_Options>().OnClickConserve);
        Assert.True(Bloom.bloomDisabled);
        Assert.False(Bloomed());
        // Sending OnPreRender gives the bloom camera a target texture.
        Bloom.gameObject.SendMessage("OnPreRender");
        RenderTexture frame = Bloom.GetComponent<Camera>().targetTexture;
        Bloom.Disable();
        // Disable releases that texture, so the temporary pool hands back the same one for a
        // request of the same size.
        Assert.Same(frame, RenderTexture.GetTemporary(Screen.width, Screen.height));
    }

    [Fact]
    public void ChineseSwapsLogosAndFontAndEnglishKeepsTheFont()
    {
        Fresh();
        Sprite en = Resources.Load<Sprite>("UI/fluffylogo"), zh = Resources.Load<Sprite>("UI/fluffylogo_zh");
        List<TMPro.TMP_FontAsset> fallbacks = One<FontHandler>().fontAsset.fallbackFontAssets;
        Assert.Same(en, PlayScreen.logoSprite.sprite);
        Language.SwitchLanguage(LanguageCode.ZH);
        Assert.Same(zh, PlayScreen.logoSprite.sprite);
        // Chinese adds the Noto fallback font.
        Assert.Equal("NotoSansSC SDF", fallbacks.Single().name);
        Language.SwitchLanguage(LanguageCode.EN);
        Assert.Same(en, PlayScreen.logoSprite.sprite);
        // Switching back to English keeps that fallback instead of removing it or adding it again.
        Assert.Equal("NotoSansSC SDF", fallbacks.Single().name);
    }

    [Fact]
    public void SlowFirstSessionTurnsConserveEnergyOn()
    {
        Fresh();
        Tap(PlayScreen.OnClickJump);
        // A first session running at 45 frames per second for 8 seconds is judged slow.
        Slow(8f);
        // The setting is not changed while playing; it takes effect when the options popup next
        // opens.
        Assert.False(Conserve);
        UI.PopIn("POPUP_OPTIONS", false);
        Frame();
        Assert.True(Conserve);
        // The checker removes itself once it has decided.
        Assert.Null(One<FpsChecker>());
    }

    [Fact]
    public void FpsCheckerPausesAndKeepsFastPlay()
    {
        Fresh();
        Tap(PlayScreen.OnClickJump);
        Slow(5f);
        UI.PopIn("POPUP_OPTIONS", false);
        // The three seconds under the popup are not counted, so conserve stays off.
        Slow(3f);
        Assert.False(Conserve);
        Tap(One<Popup_Options>().OnClickClose);
        // Three seconds at the normal frame rate count as fast play, which keeps conserve off.
        Run(3f);
        UI.PopIn("POPUP_OPTIONS", false);
        Frame();
        Assert.False(Conserve);
        Assert.Null(One<FpsChecker>());
        Launch();
        // A later launch does not create the checker again.
        Assert.Null(One<FpsChecker>());
    }

    [Fact]
    public void SplashHoldsSurvivesTheLoadAndGoesAtDone()
    {
        Fresh();
        // With the flag unset, the splash holds at speed 0.
        SplashScreen.isFinished = false;
        SceneManager.LoadScene("Splash");
        Animator splash = One<Splash>().splashAnimator;
        Host.Frame(Dt);
        Assert.False(splash.GetBool("Loaded"));
        Assert.Equal(0f, splash.speed);
        Host.Frame(Dt);
        Host.Frame(Dt);
        // Two more frames finish loading Startup, with the splash still alive; no Coroutiner
        // object is left behind.
        Assert.Equal("Startup", SceneManager.GetActiveScene().name);
        Assert.True(splash.GetBool("Loaded"));
        Assert.Null(GameObject.Find("Coroutiner"));
        SplashScreen.isFinished = true;
        Host.Frame(Dt);
        // Once the flag is set, the splash animation runs on at speed 1.
        Assert.Equal(1f, splash.speed);
        splash.Play("Done");
        Host.Frame(Dt);
        // Playing Done removes the splash.
        Assert.Null(One<Splash>());
    }

    [Fact]
    public void EventsAndSoundsSkipMissingEntries()
    {
        Fresh();
        AnimationEvent events = Add<AnimationEvent>("Events", null);
        // The list holds a null entry, an entry with no object, and an entry pointing at the play
        // screen.
        events.functions = new[] { null, PlayScreen.gameObject }.Select(go => new AnimationEvent.CallFunction { functionGameObject = go, functionName = "OnClickJump" }).Prepend(null).ToList();
        events.TriggerFunction(0);
        // The two empty entries do nothing, so the state stays prestart.
        events.TriggerFunction(1);
        Frame();
        Assert.Equal(GameplayState.prestart, GameplayManager.Instance.GetState());
        events.TriggerFunction(2);
        Frame();
        Assert.Equal(GameplayState.playing, GameplayManager.Instance.GetState());
        PlaySound sound = Add<PlaySound>("Sound", null);
        sound.sounds = new List<string> { "sfx_wing", null };
        Button close = Add<Button>("Close", null);
        close.gameObject.AddComponent<ButtonSound>().exitButton = true;
        Add<Button>("Play", null).gameObject.AddComponent<ButtonSound>();
        MasterAudio.played.Clear();
        // Index 2 is past the end and index 1 holds null, so neither makes a sound; stopping index
        // 1 is ignored too.
        sound.PlaySoundEffect(2);
        sound.PlaySoundEffect(1);
        sound.StopSoundEffect(1);
        sound.PlaySoundEffect(0);
        close.onClick.Invoke();
        Find<Button>("Play").onClick.Invoke();
        // Only the wing sound plays from the list, and each button plays its exit or click sound.
        Assert.Equal(new[] { "sfx_wing", "sfx_button_exit", "sfx_button_click" }, MasterAudio.played);
        sound.StopSoundEffect(0);
        Assert.DoesNotContain("sfx_wing", MasterAudio.playing);
    }

    [Fact]
    public void PricePutsFirstMatchingSymbolOrCode()
    {
        CurrencyHelper helper = Add<CurrencyHelper>("Prices", null);
        // Each string splits into a code and a symbol; only SEK has ahead set.
        helper.currencies = new[] { "USD $", "SEK kr", "USD US$" }.Select(c => new CurrencyHelper.Currency { code = c.Split(' ')[0], symbol = c.Split(' ')[1], ahead = c == "SEK kr" }).ToList();
        helper.SetAhead();
        // USD takes the first matching entry, $ rather than US$, placed before the price at a
        // smaller size.
        Assert.Equal("<size=-20>$</size>0.99", helper.GetLocalizedPrice("USD", "0.99"));
        // SEK shows its symbol after the amount.
        Assert.Equal("10 <size=-20>kr", helper.GetLocalizedPrice("SEK", "10"));
        // A code missing from the list is written out after the amount.
        Assert.Equal("5 <size=-20>CHF", helper.GetLocalizedPrice("CHF", "5"));
    }

    [Fact]
    public void FollowFreezeAndLayersReachTheirObjects()
    {
        Fresh();
        FollowTarget follow = Add<FollowTarget>("Follow", null);
        follow.targetName = "Player";
        follow.offset = Vector3.up;
        Transform mover = Add<Transform>("Mover", null);
        // Both are children of the mover, to show that they keep world values when the parent
        // moves.
        Transform frozen = Add<FreezePosition>("Frozen", mover).transform, upright = Add<FreezeRotation>("Upright", mover).transform;
        mover.position = new Vector3(3f, 4f, 0f);
        mover.rotation = Quaternion.Euler(0f, 0f, 90f);
        Tap(PlayScreen.OnClickJump);
        Run(0.3f);
        // Follows the object named Player, held at its offset of one unit up.
        Near(Player.position + Vector3.up, follow.transform.position);
        // The frozen child stays at the world origin although its parent has moved to (3, 4).
        Near(Vector3.zero, frozen.position);
        // The upright child keeps no rotation although its parent is turned 90 degrees.
        Assert.True(Quaternion.Angle(Quaternion.identity, upright.rotation) < 0.01f);
        frozen.gameObject.SetActive(false);
    }

    [Fact]
    public void AttractorPullsAndKillsAtThePoint()
    {
        Fresh();
        // Named CoinCounter, which gives the attractor its target at (1, 0, 0).
        ParticleAttractor attractor = Add<RectTransform>("CoinCounter", null).gameObject.AddComponent<ParticleAttractor>();
        attractor.transform.position = Vector3.right;
        attractor.particleSys = Add<ParticleSystem>("Coins", null);
        attractor.killParticle = Add<ParticleSystem>("Sparkle", null);
        foreach (ParticleSystem system in new[] { attractor.particleSys, attractor.killParticle })
        {
            ParticleSystem.MainModule main = system.main;
            main.playOnAwake = false;
            // A start speed of zero means any movement comes from the attractor.
            main.startSpeed = 0f;
        }
        attractor.particleSys.Emit(3);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[3];
        Frame();
        attractor.particleSys.GetParticles(particles);
        // After one frame each particle has moved 5 × Dt toward the target, which is 5 units per
        // second.
        Assert.All(particles, p => Near(Vector3.right * 5f * Dt, p.position));
        Assert.False(attractor.killParticle.isPlaying);
        Run(0.3f);
        // In 0.3 seconds they cover 1.5 units, past the target one unit away, so all are killed
        // and the sparkle plays.
        Assert.Equal(0, attractor.particleSys.particleCount);
        Assert.True(attractor.killParticle.isPlaying);
    }

    [Fact]
    public void PlayParticleIndexesSystemsThenPooledEffects()
    {
        Fresh();
        PlayParticle play = Add<PlayParticle>("Effects", null);
        play.particles = Enumerable.Range(0, 3).Select(i => Add<ParticleSystem>("System", play.transform)).ToList();
        foreach (ParticleSystem system in play.particles)
        {
            ParticleSystem.MainModule main = system.main;
            main.playOnAwake = false;
        }
        play.pooledParticles.AddRange(new[] { "Particle_CoinSpawn", "Particle_TeleportPoff" }.Select((n, i) => new PlayParticle.PooledParticle { name = n, position = new Vector3(0f, 7f + i, 0f) }));
        // Indices 0 to 2 are the systems and 3 and up are the pooled effects, so 4 is the second
        // pooled effect and 5 is past the end.
        play.PlayParticleIndex(2);
        play.PlayParticleIndex(4);
        play.PlayParticleIndex(5);
        Assert.Equal(new[] { false, false, true }, play.particles.Select(p => p.isPlaying));
        // Its spawn position of y 8 picks it out among the pooled particles.
        PoolObject effect = Object.FindObjectsOfType<PoolObject>().Single(p => p.name.StartsWith("Particle") && p.transform.position.y >= 7f);
        Assert.Equal("Particle_TeleportPoff(Clone)", effect.name);
        // Scaled up so the test can check that returning it to the pool resets the scale.
        effect.transform.localScale = Vector3.one * 2f;
        Run(1f);
        Assert.True(effect.gameObject.activeSelf);
        Run(10f, () => !effect.gameObject.activeSelf);
        Assert.False(effect.gameObject.activeSelf);
        // When its lifetime is over it goes back under the PoolManager, at scale one.
        Assert.Same(PoolManager.Instance.transform, effect.transform.parent);
        Assert.Equal(Vector3.one, effect.transform.localScale);
    }

    [Fact]
    public void AnimatorsStartOutOfStep()
    {
        Fresh();
        Animator[] birds = { Add<Animator>("Bird", null), Add<Animator>("Bird", null) };
        birds.ToList().ForEach(a => a.gameObject.AddComponent<RandomizeAnimationStart>());
        Frame();
        float[] times = birds.Select(a => a.GetCurrentAnimatorStateInfo(0).normalizedTime).ToArray();
        // Two copies of the same animator would start in step without the randomizer.
        Assert.NotEqual(times[0], times[1]);
    }

    [Fact]
    public void RenderSettingsReachTheRightRenderer()
    {
        Fresh();
        MeshRenderer[] quads = new[] { "Own", "Shared", "Other" }.Select(n => Add<MeshRenderer>(n, null)).ToArray();
        // All three quads share one material to begin with.
        quads.ToList().ForEach(q => q.sharedMaterial = quads[0].sharedMaterial);
        // Without sharedMaterial the component gives quad 0 its own material copy, so 3100 touches
        // only it.
        quads[0].gameObject.AddComponent<SetRenderQueue>().queue = 3100;
        SetRenderQueue shared = quads[1].gameObject.AddComponent<SetRenderQueue>();
        // This one writes to the shared material, so the third quad also ends up at 3200.
        shared.sharedMaterial = true;
        shared.queue = 3200;
        SetTrailSortOrder trail = Add<TrailRenderer>("Trail", null).gameObject.AddComponent<SetTrailSortOrder>();
        trail.sortOrder = 4;
        trail.sortLayer = "UI";
        Transform off = Add<Transform>("Off", null);
        // The sorting components are added while inactive and take effect once the object is
        // activated.
        off.gameObject.SetActive(false);
        GameObject label = Add<MeshRenderer>("Label", off).gameObject, burst = Add<ParticleSystemRenderer>("Burst", off).gameObject;
        label.AddComponent<LineRenderer>();
        burst.AddComponent<ParticleSystem>();
        foreach (SortingOrder order in new[] { label.AddComponent<SortingOrder>(), burst.AddComponent<SortingOrder>() })
        {
            order.sortLayer = "UI";
            order.sortOrder = 7;
        }
        off.gameObject.SetActive(true);
        Frame();
        Assert.Equal(new[] { 3100, 3200, 3200 }, quads.Select(q => q.sharedMaterial.renderQueue));
        Renderer[] renderers = { trail.GetComponent<Renderer>(), label.GetComponent<MeshRenderer>(), label.GetComponent<LineRenderer>(), burst.GetComponent<Renderer>() };
        // Only the label's MeshRenderer takes the UI 7 setting; the LineRenderer beside it stays
        // at Default 0.
        Assert.Equal(new[] { "UI4", "UI7", "Default0", "UI7" }, renderers.Select(r => r.sortingLayerName + r.sortingOrder));
    }

    [Fact]
    public void StretchShadowAndCopiedAlpha()
    {
        Fresh();
        RectTransform safe = One<StretchCanvases>().rects[0];
        safe.anchorMin = new Vector2(0.3f, 0.3f);
        // StretchCanvases resets any changed anchors and offsets to full stretch.
        safe.offsetMax = new Vector2(5f, 5f);
        Transform shadow = One<BottomShadow>().transform;
        SpriteRenderer sprite = shadow.GetComponentInChildren<SpriteRenderer>();
        // Put 0.7 below the player and off to the side.
        shadow.position = new Vector3(5f, Player.position.y - 0.7f, 0f);
        Image target = Add<Image>("Label", null), copy = Add<Image>("LabelShadow", null);
        target.color = new Color(1f, 1f, 1f, 0.8f);
        copy.color = new Color(0f, 0f, 0f, 0.5f);
        copy.gameObject.SetActive(false);
        // Caches the copy's own alpha of 0.5 before a target is set.
        copy.gameObject.AddComponent<CopySpriteAlpha>().CacheImage();
        copy.GetComponent<CopySpriteAlpha>().targetSprite = target;
        copy.gameObject.SetActive(true);
        // On enable the copy starts fully transparent until a frame runs.
        Assert.Equal(0f, copy.color.a);
        Frame();
        Assert.Equal(new[] { Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero }, new[] { safe.anchorMin, safe.anchorMax, safe.offsetMin, safe.offsetMax });
        // The shadow follows the player's x.
        Assert.Equal(Player.position.x, shadow.position.x);
        Assert.Equal(0.5f, sprite.color.a, 3);
        // The copy's alpha is the target's 0.8 times the cached 0.5.
        Assert.Equal(0.4f, copy.color.a, 3);
        shadow.position -= new Vector3(0f, 0.5f, 0f);
        Frame();
        // Half a unit lower, at 1.2 below the player, the shadow has faded to nothing.
        Assert.Equal(0f, sprite.color.a);
    }
}
