// The host's part (Unity's scene and prefab files and its player loop): builds the Splash and
// Startup scenes and the prefabs in code, runs the frames at 60 per second with taps, and prints
// what happens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public static partial class Example
{
    /// <summary>
    /// The length of one simulated frame. Run adds it to its clock after each frame, so Run(1f)
    /// steps about 60 frames and Run(30f) at most about 1800.
    /// </summary>
    public const float Dt = 1f / 60f;
    /// <summary>
    /// Holds every line printed since the latest Launch, in order. Launch clears it, so once Main
    /// ends it holds only the second launch's lines.
    /// </summary>
    public static readonly List<string> Trace = new List<string>();
    public static GameStart Start;
    public static CameraAim CameraAim;
    public static Menu_MainScreen MainScreen;
    /// <summary>
    /// Set while Startup is built. Frame tracks menus only once this and GameplayManager.Instance
    /// are both present.
    /// </summary>
    public static UIManager UI;

    public static void Main(string[] args)
    {
        // The first launch starts on an empty save.
        PlayerPrefs.DeleteAll();
        // Save writes the emptied prefs out before the first launch reads them.
        PlayerPrefs.Save();
        Launch();
        // First round: six jumps aimed onto platforms, then unaimed taps until the player falls
        // and the end screen shows.
        Round(6);
        // FREE_GIFT has to be one of the end screen's entries, or TapEntry throws.
        TapEntry("FREE_GIFT");
        PlayAgain();
        // Round counts its three jumps from whatever score GetScore reports when the round starts.
        Round(3);
        Print("saved: sessionCount " + MonetizationManager.Instance.sessionCount + ", highscore " + GameManager.Instance.GetHighscore() + ", coins " + GameManager.Instance.GetCoins());
        Print("-- second launch --");
        // Main clears the save only before the first launch, so the loaded line can be compared
        // with the saved line printed just above.
        Launch();
        Print("loaded: sessionCount " + MonetizationManager.Instance.sessionCount + ", highscore " + GameManager.Instance.GetHighscore() + ", coins " + GameManager.Instance.GetCoins());
    }

    public static void Print(string line)
    {
        // Trace and the console get the same lines in the same order.
        Trace.Add(line);
        Console.WriteLine(line);
    }

    /// <summary>A new launch: the splash scene, then Startup, until the play screen is up.</summary>
    public static void Launch()
    {
        Host.Reset();
        // Trace is cleared so it holds only this launch's lines.
        Trace.Clear();
        // Host log lines also go through Print, so they land in Trace.
        Host.Log = Print;
        Screen.width = 1080;
        Screen.height = 1920;
        // A fixed seed gives each launch the same UnityEngine.Random sequence.
        UnityEngine.Random.InitState(7);
        Host.RegisterScene("Splash", BuildSplash);
        Host.RegisterScene("Startup", BuildStartup);
        // Resources are registered again on every launch. This also refills backgroundPrefabs,
        // which the Startup scene's CacheBackgrounds step consumes.
        RegisterResources();
        // The splash is held unfinished for half a second (about 30 frames), then released below.
        SplashScreen.isFinished = false;
        SceneManager.LoadScene("Splash");
        // Cleared after the load, so the next Frame prints the scene line whatever scene the
        // previous launch ended on.
        lastScene = null;
        Run(0.5f);
        SplashScreen.isFinished = true;
        // Runs up to 2 s (about 120 frames). It stops once the Splash object is gone, the UI
        // exists, the play screen is the active menu and no menu is in transition; if the time
        // runs out first, it simply returns.
        Run(2f, () => UnityEngine.Object.FindObjectOfType<Splash>() == null && UI != null && UI.GetActiveMenu().menuID == "MENU_PLAYSCREEN" && !UI.IsAnyMenuInTransition());
    }

    /// <summary>A round: the play screen's jump, jumps timed onto the next platform, then taps
    /// that don't wait for the platform until the player has fallen into the kill trigger and the
    /// end screen is up.</summary>
    public static void Round(int jumps)
    {
        // The first jump comes from the play screen's own button handler, not from a touch; Tap
        // then runs one frame.
        Tap(UI.GetActiveMenu().menu.GetComponent<Menu_PlayScreen>().OnClickJump);
        // The target is relative to the current score: starting at score 0, Round(6) waits for
        // score 6.
        int target = GameplayManager.Instance.GetScore() + jumps;
        // Aimed phase: each frame, JumpWhen(true) taps only when the predicted landing spot is
        // within 0.3 of the player. The phase stops at the target score or after 30 s.
        Run(30f, () => GameplayManager.Instance.GetScore() >= target, () => JumpWhen(true));
        // Unaimed phase: it taps whenever the player stands, ignoring where the platform is, until
        // the gameplay state is endSession or 30 s pass.
        Run(30f, () => GameplayManager.Instance.GetState() == GameplayState.endSession, () => JumpWhen(false));
        // One more second lets the end screen come up and its lines print.
        Run(1f);
    }

    public static void PlayAgain()
    {
        Tap(MainScreen.OnClickPlayAgain);
        // A second lets the play-again change settle before the next round taps.
        Run(1f);
    }

    /// <summary>
    /// The next platform and its x, as seen on an earlier standing frame. JumpWhen compares against
    /// them to learn which way a moving platform travels.
    /// </summary>
    static Platform lastNext;
    /// <summary>
    /// direction is -1, 0 or +1; it is 0 for a platform not yet seen moving.
    /// </summary>
    static float lastNextX, direction;

    /// <summary>Taps when the player stands: aligned, only once the next platform will be under the
    /// player on landing.</summary>
    static void JumpWhen(bool aligned)
    {
        Player player = GameManager.Instance.renderInfo.player;
        Platform next = NextPlatform(player);
        // No tap while the player is airborne or when no platform is above.
        if (next == null || player.isInAir)
        {
            return;
        }
        float x = next.transform.position.x;
        // Updated only when the platform or its x changed. A new platform gets direction 0; the
        // same platform gets the sign of its step, so x going from 1.0 to 1.05 gives +1. A
        // platform standing still keeps its old direction.
        if (next != lastNext || x != lastNextX)
        {
            direction = next == lastNext ? Mathf.Sign(x - lastNextX) : 0f;
            lastNext = next;
            lastNextX = x;
        }
        // Where the platform will be when the player comes down on it, about 0.57 s from now.
        float landingX = x + direction * next.speed * 0.57f;
        // With speed 3 and direction +1, the raw prediction is x + 1.71. The clamp reflects a
        // prediction that passes an end of [-range, range] back inside, as for a platform turning
        // there. With range 2, a landingX of 2.5 gets bounds -6.5 and 1.5 and becomes 1.5; values
        // inside the range are unchanged.
        landingX = Mathf.Clamp(landingX, 2f * -next.range - landingX, 2f * next.range - landingX);
        // Only the horizontal distance counts.
        float offset = Mathf.Abs(landingX - player.transform.position.x);
        if (!aligned || offset < 0.3f)
        {
            // An Ended touch stands for a tap. Run calls this before Frame, so the touch is in
            // place for that frame.
            Input.SetTouches(new Touch { phase = TouchPhase.Ended });
        }
    }

    public static Platform NextPlatform(Player player)
    {
        // Finds the lowest platform more than 0.5 above the player's y, scanning every Platform
        // object on each call; returns null when none qualifies.
        Platform next = null;
        foreach (Platform p in UnityEngine.Object.FindObjectsOfType<Platform>())
        {
            float y = p.transform.position.y;
            if (y > player.transform.position.y + 0.5f && (next == null || y < next.transform.position.y))
            {
                next = p;
            }
        }
        return next;
    }

    /// <summary>The end screen's entries that are on, in the order the scene holds them.</summary>
    public static List<string> ShownEntries()
    {
        // Filters by activeSelf, the root's own flag, and keeps MainScreen.entries order, which
        // follows the endscreen entry strings in BuildStartup.
        return MainScreen.entries.FindAll(e => e.root.activeSelf).ConvertAll(e => e.entryID);
    }

    /// <summary>A tap on the end screen's entry id.</summary>
    public static void TapEntry(string id)
    {
        // Find returns null for an id not in entries, and .root then throws. The root is looked up
        // before the tap, so the click closure holds the object itself.
        GameObject root = MainScreen.entries.Find(e => e.entryID == id).root;
        Tap(() => MainScreen.OnClickEntry(root));
    }

    public static void Tap(Action click)
    {
        // The click runs synchronously, then one frame runs so its effects are processed and
        // printed.
        Print("tap");
        click();
        Frame();
    }

    /// <summary>Runs frames for up to seconds, until done; each frame first calls input.</summary>
    public static void Run(float seconds, Func<bool> done = null, Action input = null)
    {
        // done is checked before each frame, so a condition that is already true runs no frame.
        // Otherwise frames go on until done turns true or the seconds run out.
        for (float t = 0f; t < seconds && (done == null || !done()); t += Dt)
        {
            if (input != null)
            {
                input();
            }
            Frame();
        }
    }

    /// <summary>
    /// Frame remembers the last printed values and prints a line only when one differs.
    /// </summary>
    static string lastScene, lastMenu, lastPopup;
    /// <summary>
    /// Starting at -1 makes the first real score and coins print, zero included.
    /// </summary>
    static int lastScore = -1, lastCoins = -1;

    public static void Frame()
    {
        // Null once the splash scene is gone, which skips the block below.
        Splash splash = UnityEngine.Object.FindObjectOfType<Splash>();
        // The splash controller goes to Done once Loaded is set.
        if (splash && splash.splashAnimator.GetBool("Loaded") && splash.splashAnimator.speed > 0f && splash.splashAnimator.CurrentState != "Done")
        {
            // The CurrentState check means Play is called only while the animator is not yet in
            // Done.
            splash.splashAnimator.Play("Done");
        }
        // The host advances every object by one 1/60 s step before anything is read for printing.
        Host.Frame(Dt);
        string scene = SceneManager.GetActiveScene().name;
        if (scene != lastScene)
        {
            Print("scene: " + scene);
            lastScene = scene;
        }
        // Until Startup has built UI and a GameplayManager exists, only the scene line is tracked.
        if (UI == null || GameplayManager.Instance == null)
        {
            return;
        }
        string menu = UI.GetActiveMenu().menuID;
        UIManager.popupObject popup = UI.GetActivePopup();
        string popupId = popup != null ? popup.popupID : null;
        // A change of either the menu or the popup prints the screen line, so a popup opening over
        // the end screen prints it again with " + " and the popup id.
        if (menu != lastMenu || popupId != lastPopup)
        {
            // The play screen counts as the tutorial when its logo object is off.
            bool tutorial = menu == "MENU_PLAYSCREEN" && !UI.GetActiveMenu().menu.GetComponent<Menu_PlayScreen>().logo.activeSelf;
            Print("screen: " + (menu ?? "none") + (tutorial ? " (tutorial)" : "") + (popupId != null ? " + " + popupId : ""));
            // Entries are printed only on arriving at the main screen, not when a popup opens or
            // closes over it.
            if (menu == "MENU_MAINSCREEN" && lastMenu != menu)
            {
                Print("entries: " + string.Join(", ", ShownEntries()));
            }
            lastMenu = menu;
            lastPopup = popupId;
        }
        int score = GameplayManager.Instance.GetScore();
        if (score != lastScore)
        {
            Print("score: " + score);
            lastScore = score;
        }
        int coins = GameManager.Instance.GetCoins();
        if (coins != lastCoins)
        {
            Print("coins: " + coins);
            lastCoins = coins;
        }
    }

    static void OnGameplayEvent(GameplayState state)
    {
        // Subscribed to "Gameplay Event" in BuildStartup; prints each gameplay state it receives.
        Print("state: " + state);
    }

    // ---- Scenes ----

    static void BuildSplash()
    {
        // The splash scene holds a Splash object with an Animator, a GameStart that points at it,
        // and the splash scenery.
        Splash splash = Add<Splash>("Splash", null);
        splash.splashAnimator = splash.gameObject.AddComponent<Animator>();
        Add<GameStart>("Start", null).splash = splash;
        BuildScenery("Splash");
    }

    static void BuildStartup()
    {
        // A fresh Startup resets Frame's trackers, so its first menu, score and coins print again.
        lastMenu = lastPopup = null;
        lastScore = lastCoins = -1;
        // Removing before adding keeps a later Startup build from subscribing the handler a second
        // time.
        Messenger.RemoveListener<GameplayState>("Gameplay Event", OnGameplayEvent);
        Messenger.AddListener<GameplayState>("Gameplay Event", OnGameplayEvent);
        Transform managers = new GameObject("Managers").transform;
        Start = Add<GameStart>("Start", null);

        // Player
        Player player = Add<Player>("Player", null);
        player.tag = "Player";
        // The player starts at y 0.75, above the bottom object, whose 0.5-tall collider at the
        // origin tops out at 0.25.
        player.transform.position = new Vector3(0f, 0.75f, 0f);
        Rigidbody2D body = player.gameObject.AddComponent<Rigidbody2D>();
        body.gravityScale = 6f;
        player.gameObject.AddComponent<BoxCollider2D>();
        player.playerSprite = new GameObject("PlayerSprite").transform;
        player.playerAnimator = Add<Animator>("PlayerAnimator", player.playerSprite);
        // Wire runs after the fields set above, so it only fills the Player fields that are still
        // empty.
        Wire(player);

        // Level: the bottom object the player starts on; platforms are laid out by LevelManager.
        GameObject bottom = new GameObject("BottomObject");
        bottom.tag = "BottomObject";
        bottom.AddComponent<BoxCollider2D>().size = new Vector2(6f, 0.5f);
        new GameObject("PowerupEffects");

        // Cameras, the kill trigger under CameraAim and bloom
        CameraAim = Add<CameraAim>("CameraAim", null);
        CameraAim.aimTarget = player.transform;
        // Both cameras are children of CameraAim and move with it. Orthographic size 5 shows 10
        // units of height, about 5.6 units wide on the 1080x1920 screen.
        CameraAim.cam = Add<Camera>("Main Camera", CameraAim.transform);
        CameraAim.cam.tag = "MainCamera";
        CameraAim.cam.orthographic = true;
        CameraAim.cam.orthographicSize = 5f;
        CameraAim.backgroundCam = Add<Camera>("BackgroundCamera", CameraAim.transform);
        CameraAim.backgroundCam.orthographic = true;
        CameraAim.backgroundCam.orthographicSize = 5f;
        BloomOptimized bloom = CameraAim.backgroundCam.gameObject.AddComponent<BloomOptimized>();
        bloom.quad = Add<MeshRenderer>("BloomQuad", CameraAim.backgroundCam.transform);
        bloom.fastBloomMaterial = new Material(Shader.Find("Hidden/FastBloom"));
        // The kill trigger is also a child of CameraAim, 40 wide and 1 tall. CameraAim reaches it
        // through triggerTransform.
        BoxCollider2D kill = Add<BoxCollider2D>("KillTrigger", CameraAim.transform);
        kill.tag = "KillObject";
        kill.isTrigger = true;
        kill.size = new Vector2(40f, 1f);
        CameraAim.triggerTransform = kill.transform;

        // Managers, in the order the start runs them
        DebugManager debug = Add<DebugManager>("DebugManager", managers);
        CloudManager cloud = Add<CloudManager>("CloudManager", managers);
        GameManager game = Add<GameManager>("GameManager", managers);
        // Only the chick starts unlocked. Each asset name matches a Characters/ resource
        // registered in RegisterResources.
        game.characters = new List<GameManager.Character>
        {
            new GameManager.Character { id = "CHARACTER_CHICK", name = "Chick", asset = "Chick", background = GameManager.Background.Default, isUnlocked = true },
            new GameManager.Character { id = "CHARACTER_FISH", name = "Fish", asset = "Fish", background = GameManager.Background.Ocean },
            new GameManager.Character { id = "CHARACTER_OWL", name = "Owl", asset = "Owl", background = GameManager.Background.Default },
            new GameManager.Character { id = "CHARACTER_FOX", name = "Fox", asset = "Fox", background = GameManager.Background.Default },
        };
        game.renderInfo = new GameManager.RenderInfo { player = player, bloom = bloom, backgroundCamera = CameraAim.backgroundCam };
        MonetizationManager monetization = Add<MonetizationManager>("MonetizationManager", managers);
        // The owl is the day-5 daily reward. There are five daily gift coin amounts and three free
        // gift amounts.
        monetization.dailyRewardCharacters = new List<MonetizationManager.DailyRewardCharacter> { new MonetizationManager.DailyRewardCharacter { characterId = "CHARACTER_OWL", day = 5 } };
        monetization.dailyGiftCoins = new List<int> { 20, 30, 40, 50, 100 };
        monetization.freeGiftCoinRewards = new List<int> { 10, 20, 30 };
        monetization.endscreenEntries = new List<MonetizationManager.EndscreenEntry>();
        // Each string is ID:slotSize:priority:interactable, so "FREE_GIFT:1:7:1" gives slot size
        // 1, priority 7, interactable true. Only "1" makes an entry interactable, and a non-number
        // in either middle field makes int.Parse throw.
        foreach (string entry in new[] { "BUY_MYSTERY_BOX:3:10:1", "COINS_LEFT_TO_COLLECT:1:4:0", "TEST_CHARACTER:2:9:1", "BUY_CHARACTER:2:9:1", "LOGIN_WITH_FACEBOOK:1:8:1", "FREE_GIFT:1:7:1", "COUNTDOWN_FREE_GIFT:1:3:0", "DAILY_GIFT:1:7:1", "FREE_COINS:1:6:1", "STARTER_PACK:2:6:1", "COIN_DOUBLER:1:5:1", "RATE_GAME:1:5:1", "FOLLOW_US:1:2:1", "INVITE_FRIENDS:1:2:1", "DAILY_MISSION:1:1:0" })
        {
            string[] p = entry.Split(':');
            monetization.endscreenEntries.Add(new MonetizationManager.EndscreenEntry { entryID = p[0], slotSize = int.Parse(p[1]), priority = int.Parse(p[2]), interactable = p[3] == "1" });
        }
        AnalyticsManager analytics = Add<AnalyticsManager>("AnalyticsManager", managers);
        AdManager ad = Add<AdManager>("AdManager", managers);
        PoolManager pool = Add<PoolManager>("PoolManager", managers);
        // Six effects are pooled two each; two coin kinds follow, four each.
        foreach (string effect in new[] { "Particle_Land", "Particle_Land_Ocean", "Particle_CollectCoin", "Particle_ConfettiPopup", "Particle_CoinSpawn", "Particle_TeleportPoff" })
        {
            pool.prefabs.Add(new PoolManager.PoolPrefab { type = PoolManager.ItemType.Effect, prefab = EffectPrefab(effect), amount = 2 });
        }
        pool.prefabs.Add(new PoolManager.PoolPrefab { type = PoolManager.ItemType.Coin, prefab = CoinPrefab("Coin"), amount = 4 });
        pool.prefabs.Add(new PoolManager.PoolPrefab { type = PoolManager.ItemType.Coin, prefab = CoinPrefab("CoinTimed"), amount = 4 });
        LevelManager level = Add<LevelManager>("LevelManager", managers);
        level.cameraAim = CameraAim;
        level.platformPrefab = PlatformPrefab();
        // Each powerup gets one pooled prefab named after its type, and the same name goes into
        // powerupNames, so the level's names match the pool's prefab names.
        foreach (Type type in new[] { typeof(Powerup_CoinSpawner), typeof(Powerup_Enlarger), typeof(Powerup_StraightLine), typeof(Powerup_Teleport) })
        {
            pool.prefabs.Add(new PoolManager.PoolPrefab { type = PoolManager.ItemType.Powerup, prefab = PowerupPrefab(type), amount = 1 });
            level.powerupNames.Add(type.Name);
        }
        MissionManager mission = Add<MissionManager>("MissionManager", managers);
        mission.missions = new List<MissionManager.Mission> { new MissionManager.Mission { textKey = "MISSION_SCORE", score = 10 } };
        FacebookManager facebook = Add<FacebookManager>("FacebookManager", managers);
        GameServiceManager gameService = Add<GameServiceManager>("GameServiceManager", managers);
        gameService.achievements = new List<GameServiceManager.Achievement>
        {
            new GameServiceManager.Achievement { id = "ACHIEVEMENT_SCORE", description = "ACHIEVEMENT_SCORE", achievementType = GameServiceManager.AchievementType.ReachHighscore, achievementAmount = 25, value = 50 },
            new GameServiceManager.Achievement { id = "ACHIEVEMENT_UNLOCK", description = "ACHIEVEMENT_UNLOCK", achievementType = GameServiceManager.AchievementType.UnlockCharacters, achievementAmount = 1, value = 50 },
        };
        PushManager push = Add<PushManager>("PushManager", managers);
        ResourceManager resource = Add<ResourceManager>("ResourceManager", managers);

        // HUD, capture and UI
        HUD hud = Add<HUD>("HUD", null);
        Wire(hud);
        Add<Tutorial>("Tutorial", hud.transform).gameObject.AddComponent<Animator>();
        CaptureState capture = Add<CaptureState>("Capture", null);
        // Wire first fills capture's empty camera and root fields and the logo list that
        // BuildCapture uses. BuildCapture also needs CameraAim.cam, set above, to parent the GIF
        // camera.
        Wire(capture);
        BuildCapture(capture);
        UI = Add<UIManager>("UI", null);
        Menu_PlayScreen playScreen = Add<Menu_PlayScreen>("MENU_PLAYSCREEN", UI.transform);
        Wire(playScreen);
        UI.menus.Add(new UIManager.menuObject { menuID = "MENU_PLAYSCREEN", menu = playScreen });
        MainScreen = Add<Menu_MainScreen>("MENU_MAINSCREEN", UI.transform);
        MainScreen.isFullscreenMenu = true;
        // One entry root per monetization entry, in the same order, so ShownEntries lists them in
        // the order of the strings above.
        foreach (MonetizationManager.EndscreenEntry entry in monetization.endscreenEntries)
        {
            MainScreen.entries.Add(new Menu_MainScreen.Entry { entryID = entry.entryID, root = Add<Transform>(entry.entryID, MainScreen.transform).gameObject });
        }
        MainScreen.eggsAlternative = Add<Menu_MainScreen_Alternative_Eggs>("Eggs", MainScreen.transform);
        Menu_MainScreen_Alternative_TestCharacter testCharacter = Add<Menu_MainScreen_Alternative_TestCharacter>("TestCharacter", MainScreen.transform);
        // References are set before Wire, since Wire fills only empty fields and would otherwise
        // make a fresh child object for them.
        testCharacter.mainScreen = MainScreen;
        MainScreen.testCharacterAlternative = testCharacter;
        MainScreen.loginAlternative = Add<Menu_MainScreen_Alternative_LoginFacebook>("LoginFacebook", MainScreen.transform);
        Wire(MainScreen.eggsAlternative);
        Wire(testCharacter);
        // Three test character slots, added after Wire, which gives the list an instance if it was
        // null.
        for (int i = 0; i < 3; i++)
        {
            testCharacter.testCharacters.Add(new Menu_MainScreen_Alternative_TestCharacter.TestCharacter { root = Add<Transform>("Character" + i, testCharacter.transform).gameObject });
        }
        Wire(MainScreen.loginAlternative);
        UI.menus.Add(new UIManager.menuObject { menuID = "MENU_MAINSCREEN", menu = MainScreen });
        AddPopup<Popup_Achievements>("POPUP_ACHIEVEMENTS");
        AddPopup<Popup_AskForPublish>("POPUP_ASKFORPUBLISH");
        AddPopup<Popup_AskForPush>("POPUP_ASKFORPUSH");
        AddPopup<Popup_BeatFriend>("POPUP_FRIENDBEATEN");
        AddPopup<Popup_BeatFriends>("POPUP_FRIENDSBEATEN");
        AddPopup<Popup_NewHighscore>("POPUP_NEWHIGHSCORE", p =>
        {
            // The frame and its camera are set in setup, which AddPopup runs before Wire, so Wire
            // keeps them.
            p.frame = Add<GrabFrame>("Frame", p.transform);
            p.frame.grabCamera = CameraAim.cam;
            Wire(p.frame);
        });
        AddPopup<Popup_Options>("POPUP_OPTIONS");
        AddPopup<Popup_ShareCharacter>("POPUP_SHARECHARACTER");
        AddPopup<Popup_ShareGif>("POPUP_SHAREGIF", p =>
        {
            p.dotTemplate = Add<UnityEngine.UI.Image>("Fill", Add<Transform>("Dot", Add<Transform>("Dots", p.transform)));
            // This is the component BuildCapture put on the GIF camera, so this popup must be
            // added after BuildCapture.
            p.playback = capture.gifCaptureCamera.GetComponent<ShareGifPlayback>();
            p.playback.image = Add<UnityEngine.UI.RawImage>("Playback", p.transform);
        });
        AddPopup<Popup_SkipHatchTime>("POPUP_SKIPHATCHTIMES");
        AddPopup<Popup_UseCannon>("POPUP_USECANNON");
        AddPopup<Popup_BuyEgg>("POPUP_BUYEGG");
        UI.menus.Add(new UIManager.menuObject { menuID = "MENU_HATCHEGG", menu = Add<Menu_HatchEgg>("MENU_HATCHEGG", UI.transform) });
        // Screens whose content nothing in the code tells: plain popups that open and close.
        foreach (string id in new[] { "POPUP_STARTERPACK", "POPUP_SPECIALOFFER", "POPUP_BUYCOINS", "POPUP_BUYDIAMONDS", "POPUP_FOLLOWUS", "POPUP_INVITEFRIENDS", "POPUP_CREDITS", "POPUP_LANGUAGE", "POPUP_DEBUGSETTINGS" })
        {
            AddPopup<Popup>(id);
        }
        // GameplayManager is created last and is also last in the start's list.
        GameplayManager gameplay = Add<GameplayManager>("GameplayManager", managers);

        Start.managers = new List<Manager> { debug, cloud, game, monetization, analytics, ad, pool, level, mission, facebook, gameService, push, resource, UI, gameplay };
        // Startup scenery puts objects under UI, so it runs after UI is built.
        BuildScenery("Startup");
    }

    // Filled in by the files beside this one.
    static partial void BuildScenery(string scene);
    static partial void BuildBackground(Background background);
    static partial void BuildCapture(CaptureState capture);

    static void AddPopup<T>(string id, Action<T> setup = null) where T : Popup
    {
        // The popup object is named by its id and sits under UI.
        T popup = Add<T>(id, UI.transform);
        // setup runs before Wire, so any field it sets is kept; the popup is then registered in
        // UI.popups under the same id.
        setup?.Invoke(popup);
        Wire(popup);
        UI.popups.Add(new UIManager.popupObject { popupID = id, popup = popup });
    }

    // ---- Prefabs and resources ----

    static void RegisterResources()
    {
        foreach (string asset in new[] { "Chick", "Fish", "Owl", "Fox" })
        {
            // Each character prefab gets a Character component and a Model child with an Animator,
            // and is registered at Characters/ plus the asset name.
            GameObject character = Host.CreatePrefab(asset);
            character.AddComponent<Character>();
            Add<Animator>("Model", character.transform);
            Host.RegisterResource("Characters/" + asset, character);
        }
        foreach (GameManager.Background background in Enum.GetValues(typeof(GameManager.Background)))
        {
            // One prefab per Background enum value, named by the value. Wire runs before
            // BuildBackground so the fields it reads, such as mainAnimator and sunMoonRoot, are
            // filled.
            GameObject prefab = Host.CreatePrefab(background.ToString());
            Background component = prefab.AddComponent<Background>();
            Wire(component);
            BuildBackground(component);
            Host.RegisterResource("Backgrounds/" + background, prefab);
        }
        foreach (string egg in new[] { "Gifts/Nest", "Gifts/RegularEgg", "Gifts/GoldenEgg" })
        {
            GameObject prefab = Host.CreatePrefab(egg);
            prefab.AddComponent<Animator>();
            Host.RegisterResource(egg, prefab);
        }
        foreach (string logo in new[] { "UI/fluffylogo", "UI/fluffylogo_zh" })
        {
            // The logos are blank 4x4 sprites with a centred pivot.
            Host.RegisterResource(logo, Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));
        }
    }

    static Platform PlatformPrefab()
    {
        GameObject prefab = Host.CreatePrefab("Platform");
        Platform platform = prefab.AddComponent<Platform>();
        platform.platformCollider = prefab.AddComponent<BoxCollider2D>();
        platform.platformCollider.size = new Vector2(1.5f, 0.5f);
        platform.interpolation = new GameObject("Interpolation").transform;
        platform.interpolation.SetParent(prefab.transform);
        platform.playerAnchor = new GameObject("PlayerAnchor").transform;
        platform.playerAnchor.SetParent(prefab.transform);
        // JumpWhen's landing prediction multiplies this speed by 0.57 s, giving 1.71.
        platform.speed = 3f;
        return platform;
    }

    static GameObject EffectPrefab(string name)
    {
        GameObject prefab = Host.CreatePrefab(name);
        prefab.AddComponent<PoolObject>();
        ParticleSystem particle = prefab.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = particle.main;
        // Each effect is a one-shot 0.5 s particle system; its renderer is added explicitly.
        main.loop = false;
        main.duration = 0.5f;
        prefab.AddComponent<ParticleSystemRenderer>();
        prefab.AddComponent<ResetParticle>();
        return prefab;
    }

    static GameObject CoinPrefab(string name)
    {
        GameObject prefab = Host.CreatePrefab(name);
        prefab.AddComponent<PoolObject>();
        prefab.AddComponent<SpriteRenderer>();
        return prefab;
    }

    static GameObject PowerupPrefab(Type type)
    {
        GameObject prefab = Host.CreatePrefab(type.Name);
        PoolObject poolObject = prefab.AddComponent<PoolObject>();
        Powerup powerup = (Powerup)prefab.AddComponent(type);
        // The pool object and the powerup refer to each other, and both are set before Wire, so
        // Wire leaves them.
        poolObject.powerup = powerup;
        powerup.poolObject = poolObject;
        // A trigger collider reports the player's contact without blocking it.
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        Wire(powerup);
        return prefab;
    }

    // ---- Building helpers ----

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps local values; a null parent leaves the object at the scene
        // root.
        go.transform.SetParent(parent, false);
        // Every GameObject already has a Transform, so for Transform the existing one is returned
        // instead of adding one.
        return typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
    }

    /// <summary>
    /// Fills what an inspector would hold: each unset object field of a component (and of its
    /// serializable entries) gets a child object carrying that type.
    /// </summary>
    public static void Wire(object target, Transform parent = null, int depth = 0)
    {
        // A component defaults to its own transform as the parent; non-component entries get a
        // parent from the caller.
        parent = parent ?? (target as Component)?.transform;
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            // Skips private fields without SerializeField, fields marked HideInInspector, and
            // fields declared in Unity's own assembly.
            if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetCustomAttribute<HideInInspector>() != null || field.DeclaringType.Assembly == typeof(GameObject).Assembly)
            {
                continue;
            }
            Type type = field.FieldType;
            object value = field.GetValue(target);
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // Unity's == treats destroyed objects as null, so those are filled too. The depth
                // limit of 3 bounds the nesting, since each created MonoBehaviour is wired one
                // level deeper. When Child returns null, the field stays empty.
                if ((value as UnityEngine.Object) == null && depth < 3 && Child(type, field.Name, parent, depth) is UnityEngine.Object child)
                {
                    field.SetValue(target, child);
                }
            }
            else if (type.IsArray && type.GetElementType().IsClass && type.GetElementType().GetCustomAttribute<SerializableAttribute>() != null && value is Array entries)
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    entries.SetValue(entries.GetValue(i) ?? Activator.CreateInstance(type.GetElementType()), i);
                    Wire(entries.GetValue(i), Add<Transform>(field.Name + i, parent), depth + 1);
                }
            }
            else if (value == null && type.IsArray)
            {
                // A null array becomes an empty one and is not wired further.
                field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
            }
            else if (value == null && type.IsClass && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // Other null class fields with a parameterless constructor, such as List fields,
                // get a new instance; strings stay null.
                field.SetValue(target, Activator.CreateInstance(type));
            }
        }
    }

    static object Child(Type type, string name, Transform parent, int depth)
    {
        // Only GameObject or non-abstract Component types are created; for any other type, null is
        // returned before any object is made.
        if (type.IsAbstract || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
        {
            return null;
        }
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (type == typeof(GameObject))
        {
            return go;
        }
        if (type == typeof(Transform))
        {
            return go.transform;
        }
        Component component = go.AddComponent(type);
        if (component is ParticleSystem)
        {
            // A created ParticleSystem gets a renderer, as EffectPrefab gives its effects.
            go.AddComponent<ParticleSystemRenderer>();
        }
        if (component is MonoBehaviour)
        {
            // Only MonoBehaviours are wired further, one level deeper.
            Wire(component, go.transform, depth + 1);
        }
        return component;
    }
}
