/*
 * Plays whole rounds through the game's own singletons and checks the results. Launch starts the
 * game with no random coins or powerups. The tests then drive the player with simulated touches
 * and Example.Run loops, which advance time until a condition holds. Riding a platform is detected
 * by the player having a parent transform: Land waits for one and Jump waits for it to go. Next
 * and Put stage the platform above and its items before a jump, so they must run before the jump
 * that reaches them. Results are read back from score, coins, state, active menus and the sounds
 * MasterAudio records.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using KHD;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Expression-bodied, so each access reads the singletons again and reflects the objects as
    /// they are after the latest Launch.
    /// </summary>
    static Player P => GameManager.Instance.renderInfo.player;
    static Rigidbody2D Body => P.GetComponent<Rigidbody2D>();
    static int Score => GameplayManager.Instance.GetScore();
    static GameplayState State => GameplayManager.Instance.GetState();
    static Menu_PlayScreen PlayScreen => UIManager.Instance.GetActiveMenu().menu.GetComponent<Menu_PlayScreen>();

    /// <summary>
    /// Passing false keeps the saved PlayerPrefs, so the launch runs as a later session; the
    /// tutorial and end-of-round tests rely on this.
    /// </summary>
    static void Launch(bool fresh = true)
    {
        if (fresh)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
        Example.Launch();
        // A level without coins or powerups: each test places its own.
        LevelManager.Instance.powerupChance = LevelManager.Instance.coinChance = 0f;
        LevelManager.Instance.Restart();
        // Cleared after the restart so that sound counts in a test start from zero.
        MasterAudio.played.Clear();
    }

    /// <summary>
    /// Only sets the touch; the caller must run frames before the tap has any effect.
    /// </summary>
    static void TapUp() => Input.SetTouches(new Touch { phase = TouchPhase.Ended });
    static void Touch(TouchPhase phase) { Input.SetTouches(new Touch { phase = phase }); Example.Run(0.1f); }
    /// <summary>
    /// Waits up to three seconds for the player to be parented, which is how it rides a platform's
    /// anchor.
    /// </summary>
    static void Land() => Example.Run(3f, () => P.transform.parent != null);
    static int Played(string sound) => MasterAudio.played.Count(s => s == sound);

    // Holds the next platform still at x.
    static Platform Next(float x)
    {
        // Pinning the platform at the player's x means a straight-up jump lands on it.
        Platform next = Example.NextPlatform(P);
        next.SetToStatic(x, 5f);
        return next;
    }

    // Puts a powerup on the platform the way LevelManager does.
    static Powerup Put(Platform platform, string name)
    {
        // Spawns the pooled powerup under the platform's interpolation transform, 0.75 above it,
        // so it moves with the platform.
        PoolObject item = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Powerup, name, platform.interpolation, platform.interpolation.position + new Vector3(0f, 0.75f, 0f));
        // Links both ways, so the platform knows its powerup and the powerup knows its platform.
        platform.powerup = item.powerup;
        platform.powerup.connectedPlatform = platform;
        return item.powerup;
    }

    // The play screen's jump onto the first platform.
    static Platform FirstJump(string powerup = null, float x = 0f)
    {
        // With the default x of 0 the first platform sits straight above the player's start, which
        // is at x 0.
        Platform first = Next(x);
        if (powerup != null)
        {
            Put(first, powerup);
        }
        // Example.Tap presses the play screen's jump button, which also starts the round.
        Example.Tap(PlayScreen.OnClickJump);
        Land();
        return first;
    }

    static void Jump()
    {
        TapUp();
        // Returns once the player is unparented, that is, airborne; it gives up after one second.
        Example.Run(1f, () => P.transform.parent == null);
    }

    static Platform Climb()
    {
        Platform next = Next(P.transform.position.x);
        Jump();
        Land();
        return next;
    }

    // Jumps with the platforms above and below held aside, into the kill trigger.
    static void Die()
    {
        // Picks the side away from the player: at x 0.3 the platforms go to -2, and at x 0 or less
        // they go to 2.
        float aside = P.transform.position.x > 0f ? -2f : 2f;
        // The player is parented to an anchor, and the anchor's parent is the platform transform
        // that GetPlatform looks up.
        Platform current = LevelManager.Instance.GetPlatform(P.transform.parent.parent);
        Next(aside);
        Jump();
        // Moved only after take-off, so the player leaves it normally and then has nothing under
        // it on the way down.
        current.SetToStatic(aside, 5f);
        Example.Run(5f, () => State == GameplayState.endSession);
    }

    [Fact]
    public void PlayScreenJumpStartsTheRunOnceAndATapOnTheGroundJumps()
    {
        Launch();
        Platform first = Next(0f);
        Menu_PlayScreen screen = PlayScreen;
        // Hold only toggles the animator's Hold flag; it does not jump.
        screen.OnHold();
        Assert.True(P.playerAnimator.GetBool("Hold"));
        screen.OnCancel();
        Assert.False(P.playerAnimator.GetBool("Hold"));
        // The first jump switches the state to playing, shows the daily-mission HUD and closes the
        // menu.
        Example.Tap(screen.OnClickJump);
        Assert.Equal(GameplayState.playing, State);
        Assert.True(HUD.Instance.dailyMissionRoot.activeSelf);
        Assert.Null(UIManager.Instance.GetActiveMenu().menu);
        Land();
        // Once the round is running, the button no longer jumps; the player is still on the first
        // anchor half a second later.
        screen.OnClickJump();
        Example.Run(0.5f);
        Assert.Same(first.playerAnchor, P.transform.parent);
        // A released touch is what jumps during play.
        TapUp();
        Example.Run(0.1f);
        Assert.True(P.transform.parent == null && Body.velocity.y > 0f);
    }

    [Fact]
    public void ATapJustBeforeLandingJumpsOnLandingButAnEarlierOneIsDropped()
    {
        Launch();
        FirstJump();
        Platform second = Next(P.transform.position.x);
        Jump();
        // Taps just after the apex, which counts as too early, so landing on the second platform
        // does not bounce.
        Example.Run(1f, () => Body.velocity.y < 0f);
        TapUp();
        Land();
        Example.Run(0.3f);
        Assert.Same(second.playerAnchor, P.transform.parent);
        Platform third = Next(P.transform.position.x);
        Jump();
        // The second tap comes while falling and within 1.2 of the third platform, so it is held
        // and used on landing.
        Example.Run(1f, () => Body.velocity.y < 0f && P.transform.position.y < third.transform.position.y + 1.2f);
        TapUp();
        Land();
        Example.Run(0.2f);
        // One point per landing: first, second and third platforms.
        Assert.Equal(3, Score);
        Assert.True(P.transform.parent == null && Body.velocity.y > 0f);
    }

    [Fact]
    public void TouchesAreIgnoredBehindAMenuAndNoJumpWhileABackgroundLoads()
    {
        Launch();
        // The play menu is still up, so this touch does not start a hold.
        Touch(TouchPhase.Began);
        Assert.False(P.playerAnimator.GetBool("Hold"));
        // Selecting a different character makes a background load; the jump tapped during it
        // leaves the game in prestart with no lift.
        GameManager.Instance.SelectCharacter("CHARACTER_FISH", false);
        Example.Tap(PlayScreen.OnClickJump);
        Assert.Equal(GameplayState.prestart, State);
        Assert.Equal(0f, Body.velocity.y);
        GameManager.Instance.SelectCharacter("CHARACTER_FOX", false);
        // After switching back, only the second Began touch sets Hold.
        Touch(TouchPhase.Began);
        Assert.False(P.playerAnimator.GetBool("Hold"));
        Touch(TouchPhase.Began);
        Assert.True(P.playerAnimator.GetBool("Hold"));
    }

    [Fact]
    public void LandingPlaysDustAndSoundOnceRidesThePlatformCollectsItsCoinAndScores()
    {
        Launch();
        Platform first = Next(0f);
        // Puts a coin on the platform by hand, since Launch turned random coins off.
        first.coin = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Coin, "Coin", first.interpolation, first.interpolation.position + new Vector3(0f, 0.75f, 0f));
        Example.Tap(PlayScreen.OnClickJump);
        Land();
        Example.Run(1f);
        // One second of riding the platform after landing still gives exactly one landing sound.
        Assert.Equal(1, Played("sfx_player_land"));
        // The dust effect is a pooled object parented under the platform it landed on.
        Assert.Contains(first.GetComponentsInChildren<PoolObject>(), o => o.name == "Particle_Land(Clone)");
        Assert.Same(first.playerAnchor, P.transform.parent);
        // Collection clears the platform's coin reference and adds one coin to the saved total.
        Assert.Null(first.coin);
        Assert.Equal(1, GameManager.Instance.GetCoins());
        Assert.Equal(1, Score);
    }

    [Fact]
    public void OceanLandingUsesOceanDustAndATiltedLandingSaysOuchButScores()
    {
        Launch();
        GameManager.Instance.SelectCharacter("CHARACTER_FISH", false);
        // One frame lets the character's background load before the jump.
        Example.Run(0.1f);
        Platform first = Next(0f);
        Example.Tap(PlayScreen.OnClickJump);
        Land();
        Assert.Contains(first.GetComponentsInChildren<PoolObject>(), o => o.name == "Particle_Land_Ocean(Clone)");
        Next(P.transform.position.x);
        Jump();
        Example.Run(1f, () => Body.velocity.y < 0f);
        // Tilting 40 degrees just before touchdown makes the landing a tilted one.
        P.transform.rotation = Quaternion.Euler(0f, 0f, 40f);
        MasterAudio.played.Clear();
        Land();
        // Only the ouch plays; no normal landing sound plays with it.
        Assert.Equal(new[] { "sfx_player_ouch" }, MasterAudio.played);
        Assert.Equal(2, Score);
        // Still tilted to the left, the player jumps up and to the left.
        Jump();
        Assert.True(Body.velocity.x < -5f);
    }

    [Fact]
    public void SideHitOntoTheBottomHopsBackIgnoringTapsAndResurrectPicksTheHigherPlatform()
    {
        Launch();
        // Offset to x 1.3 so that moving it later puts its side, not its top, in the player's
        // path.
        Platform first = Next(1.3f);
        Example.Tap(PlayScreen.OnClickJump);
        Example.Run(2f, () => Body.velocity.y < 0f && P.transform.position.y < 3.6f);
        // Shifting it to -0.5 while the player falls below 3.6 makes the player hit its side.
        first.SetToStatic(-0.5f, 5f);
        // The third argument runs every frame; taps made below 1.5 are meant to be ignored during
        // the side-hit fall.
        Example.Run(2f, () => P.transform.parent != null && P.transform.parent.CompareTag("BottomObject"), () => { if (P.transform.position.y < 1.5f) TapUp(); });
        // The hop after the side hit carries the player left of the platform's new x.
        Assert.True(P.transform.position.x < -0.5f);
        float top = 0f;
        // Records the peak height over 1.5 seconds; staying under 2 shows the taps did not cause a
        // jump.
        Example.Run(1.5f, null, () => top = Mathf.Max(top, P.transform.position.y));
        Assert.True(top < 2f);
        Assert.InRange(P.transform.position.x, -0.5f, 0.5f);
        // The player comes to rest centered on the bottom object at height 0.75.
        Assert.Equal(0.75f, P.transform.position.y, 2);
        // The first platform is higher than the bottom object, so Resurrect puts the player on it,
        // half a unit above its origin.
        P.Resurrect();
        Assert.Same(first.transform, P.transform.parent);
        Assert.Equal(first.transform.position + new Vector3(0f, 0.5f, 0f), P.transform.position);
    }

    [Fact]
    public void TrailShowsRisingFadesFallingAndTheSpriteIsDrawnBetweenSteps()
    {
        Launch();
        Example.Tap(PlayScreen.OnClickJump);
        Example.Run(0.3f);
        // While rising, the trail shows at alpha 0.7.
        Assert.Equal(0.7f, P.trail.startColor.a, 3);
        Vector3 body = P.transform.position;
        // The sprite trails the physics body by 0.01 to 0.5 units and is drawn 0.1 further back in
        // z, which shows it is placed between physics steps.
        Assert.InRange(P.playerSprite.position.y, body.y - 0.5f, body.y - 0.01f);
        Assert.Equal(body.z + 0.1f, P.playerSprite.position.z, 3);
        Example.Run(1f, () => Body.velocity.y < -3f);
        Example.Run(0.1f);
        // Once the fall is faster than 3 per second, the trail is fully faded a moment later.
        Assert.Equal(0f, P.trail.startColor.a);
    }

    [Fact]
    public void CameraAimsAtTheStartClimbsOnlyTurnsOffBehindTheEndScreenAndReturnsOnRestart()
    {
        Launch();
        Camera cam = Example.CameraAim.cam;
        Assert.Equal(0.5f, cam.transform.position.y, 2);
        FirstJump();
        float last = cam.transform.position.y;
        Die();
        // Checks every frame that the camera never moves down after death, only holding or
        // climbing.
        Example.Run(1f, null, () => { Assert.True(cam.transform.position.y >= last); last = cam.transform.position.y; });
        Assert.True(last > 4f);
        // Both the main and background cameras are turned off behind the end screen.
        Assert.False(cam.enabled || Example.CameraAim.backgroundCam.enabled);
        Example.Tap(Example.MainScreen.OnClickPlayAgain);
        Assert.True(cam.enabled && Example.CameraAim.backgroundCam.enabled);
        // The rig returns to about y 0 at once on restart; the camera then settles at 0.3 rather
        // than the initial 0.5.
        Assert.InRange(Example.CameraAim.transform.position.y, -0.1f, 0.1f);
        Example.Run(2f);
        Assert.Equal(0.3f, cam.transform.position.y, 2);
    }

    [Fact]
    public void DyingEndsTheRoundOnceWithTheRoundsValuesAndScalesOutPowerups()
    {
        Launch();
        // The second launch keeps what the first one saved.
        Launch(false);
        FirstJump();
        Powerup powerup = Put(Example.NextPlatform(P), "Powerup_Enlarger");
        Die();
        Example.Run(0.5f);
        // Example.Trace must contain exactly one died entry, which shows the round ended once.
        Assert.Single(Example.Trace, "state: died");
        Assert.Equal(1, GameManager.Instance.GetHighscore());
        Assert.Equal(1, MonetizationManager.Instance.GetPlayCount());
        Assert.Equal("POPUP_NEWHIGHSCORE", UIManager.Instance.GetActivePopup().popupID);
        Assert.Equal("MENU_MAINSCREEN", UIManager.Instance.GetActiveMenu().menuID);
        // Pending powerups on the platforms ahead are animated out when the round ends.
        Assert.True(powerup.powerupAnimator.GetBool("Move Out"));
        // The scene's bottom object catches every fall; beside it the player falls on.
        P.transform.position = new Vector3(5f, 0f, 0f);
        Example.Run(2f);
        Assert.False(Body.simulated);
        // Physics is off by then, leaving the player stopped between -6 and -5.
        Assert.InRange(P.transform.position.y, -6f, -5f);
    }

    [Fact]
    public void PlayAgainResetsTheRoundWithoutTheLastRoundsTimers()
    {
        Launch();
        FirstJump("Powerup_CoinSpawner");
        Put(Example.NextPlatform(P), "Powerup_Enlarger");
        Climb();
        Example.Run(0.5f);
        Die();
        // Gathers the HUD countdown texts: the siblings of the timer template whose names start
        // with timer.
        TMPro.TextMeshProUGUI[] timers() => HUD.Instance.timerTemplate.transform.parent.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.name.StartsWith("timer")).ToArray();
        Assert.NotEmpty(timers());
        Example.Tap(Example.MainScreen.OnClickPlayAgain);
        Assert.Empty(timers());
        // Play again puts the player back at the start point (0, 0.75) within 0.001.
        Assert.Equal(0f, ((Vector2)P.transform.position - new Vector2(0f, 0.75f)).magnitude, 3);
        Assert.Equal(0, Score);
        Assert.Equal(GameplayState.prestart, State);
        Assert.Equal("MENU_PLAYSCREEN", UIManager.Instance.GetActiveMenu().menuID);
        // No coin-spawner streaks from the last round are left in the scene.
        Assert.Empty(Object.FindObjectsOfType<Powerup_CoinSpawner_Streak>());
        Example.Run(3f);
        Platform[] platforms = Object.FindObjectsOfType<Platform>();
        // After three seconds the level holds exactly ten platforms at heights 3, 6 and so on up
        // to 30.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i * 3f), platforms.Select(p => p.transform.position.y).OrderBy(y => y));
        Assert.DoesNotContain(platforms, p => p.coin && p.coin.name == "CoinTimed(Clone)");
    }

    [Fact]
    public void PowerupIsCollectedOnlyInsideItsPlatformAndAgainOnceItIsPooled()
    {
        Launch();
        FirstJump();
        // At x 0.9, away from the player's x of 0, the player lands on the platform but off to one
        // side.
        Platform second = Next(0.9f);
        Powerup powerup = Put(second, "Powerup_CoinSpawner");
        Jump();
        Land();
        Example.Run(0.5f);
        // Landing off to the side leaves the powerup uncollected: its icon is still shown and its
        // sound has not played.
        Assert.True(powerup.powerupIcon.activeSelf);
        Assert.Equal(0, Played("sfx_powerup_coin"));
        Next(P.transform.position.x > 0f ? -2f : 2f);
        Jump();
        // Moves the second platform under the player mid-jump, so the player falls back onto it
        // centered.
        second.SetToStatic(P.transform.position.x, 5f);
        Land();
        Assert.Equal(1, Played("sfx_powerup_coin"));
        // Collecting the powerup deactivates it, returning it to the pool.
        Assert.False(powerup.gameObject.activeSelf);
        // Index 1 is the second platform above the one given, so this is the fourth platform
        // overall.
        Platform fourth = LevelManager.Instance.GetClosestPlatforms(second, 2)[1];
        // The pool hands back the same Powerup instance that was just collected.
        Assert.Same(powerup, Put(fourth, "Powerup_CoinSpawner"));
        Climb();
        Climb();
        Assert.Same(fourth.playerAnchor, P.transform.parent);
        Assert.Equal(2, Played("sfx_powerup_coin"));
    }

    [Fact]
    public void CoinSpawnerSendsStreaksThatLeaveTimedCoinsOnPlatformsWithoutOne()
    {
        Launch();
        Platform first = Next(0f);
        Put(first, "Powerup_CoinSpawner");
        // Takes the nine platforms above the first one; they are the targets the spawner's streaks
        // can reach.
        Platform[] above = LevelManager.Instance.GetClosestPlatforms(first, 9);
        // Makes sure the third platform already has a coin, so the test can check that the spawner
        // leaves it alone.
        PoolObject coin = above[2].coin ?? PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Coin, "Coin", above[2].interpolation, above[2].interpolation.position + new Vector3(0f, 0.75f, 0f));
        above[2].coin = coin;
        // Unity's bool conversion of an Object treats a destroyed or missing coin as absent.
        List<Platform> free = above.Where(p => !p.coin).ToList();
        Example.Tap(PlayScreen.OnClickJump);
        // Runs until the streak drops a coin on the first free platform.
        Example.Run(2f, () => free[0].coin);
        TMPro.TextMeshProUGUI timer = HUD.Instance.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Single(t => t.name == "timerTemplate(Clone)");
        Assert.Equal("5", timer.text);
        // The countdown sits 0.6 below the timed coin and starts at 5.
        Assert.Equal(free[0].coin.transform.position.y - 0.6f, timer.transform.position.y, 3);
        Example.Run(5f);
        Assert.False(timer.gameObject.activeSelf);
        Assert.Same(coin, above[2].coin);
        // Every platform that had no coin now carries a timed coin.
        Assert.All(free, p => Assert.Equal("CoinTimed(Clone)", p.coin.name));
    }

    [Fact]
    public void EnlargerEnlargesTheNextFivePlatformsOneByOneAndAllShrinkTogether()
    {
        Launch();
        Platform first = FirstJump("Powerup_Enlarger");
        Platform[] next = LevelManager.Instance.GetClosestPlatforms(first, 6);
        float time = 0f;
        float[] began = new float[6];
        // Each frame, stamps when each platform first grows past scale 1; 0 means not yet grown,
        // which is safe because time is advanced before the check.
        Example.Run(3.7f, null, () =>
        {
            time += Example.Dt;
            for (int i = 0; i < 6; i++)
            {
                if (began[i] == 0f && next[i].transform.localScale.x > 1f) began[i] = time;
            }
        });
        // The growth starts of the first five platforms are spaced 0.15 to 0.25 seconds apart.
        for (int i = 1; i < 5; i++)
        {
            Assert.InRange(began[i] - began[i - 1], 0.15f, 0.25f);
        }
        // The sixth platform never grows, so the effect covers five platforms.
        Assert.Equal(0f, began[5]);
        Assert.All(next.Take(5), p => Assert.Equal(1.5f, p.transform.localScale.x));
        Example.Run(0.8f);
        // Within the next 0.8 seconds all five shrink back to scale 1.
        Assert.All(next, p => Assert.Equal(1f, p.transform.localScale.x));
    }

    [Fact]
    public void StraightLineHoldsTheCurrentAndNextPlatformsLinedUpUnderThePlayer()
    {
        Launch();
        // The first platform is offset to x 0.3 to show that it is not moved.
        Platform first = FirstJump("Powerup_StraightLine", 0.3f);
        Platform[] next = LevelManager.Instance.GetClosestPlatforms(first, 5);
        Example.Run(2f);
        // The player ends up at x 0 while the first platform stays at 0.3.
        Assert.Equal(0f, P.transform.position.x, 2);
        Assert.Equal(0.3f, first.transform.position.x, 1);
        // The next four platforms are held at x 0; the fifth is still moving, since its x changes
        // over 0.2 seconds.
        Assert.All(next.Take(4), p => Assert.Equal(0f, p.transform.position.x, 2));
        float x = next[4].transform.position.x;
        Example.Run(0.2f);
        Assert.NotEqual(x, next[4].transform.position.x);
        Jump();
        Land();
        Jump();
        Land();
        // Two jumps end on next[1], so the lined-up platforms are still landed on one by one.
        Assert.Same(next[1].playerAnchor, P.transform.parent);
    }

    [Fact]
    public void TeleportHopsAcrossTheNextPlatformsWithInputBlockedThenLands()
    {
        Launch();
        Platform first = FirstJump("Powerup_Teleport");
        Platform[] next = LevelManager.Instance.GetClosestPlatforms(first, 5);
        List<Transform> parents = new List<Transform> { P.transform.parent };
        List<int> hops = new List<int> { 0 };
        int frame = 0;
        Example.Run(1.5f, null, () =>
        {
            // Taps during the first 36 frames; input is blocked, so they must not change the hops.
            if (frame++ < 36) TapUp();
            // Logs each change of parent together with the frame number at which it happened.
            if (P.transform.parent != parents.Last()) { parents.Add(P.transform.parent); hops.Add(frame); }
        });
        Assert.Equal(next.Select(p => p.playerAnchor), parents);
        // With the index overload, h is hops[i + 2] and hops[i + 1] is the change before it, so
        // each hop after the first logged one comes 11 to 13 frames after the previous one.
        Assert.All(hops.Skip(2), (h, i) => Assert.InRange(h - hops[i + 1], 11, 13));
        Assert.False(P.blockInput);
        // Score 6 counts the first landing plus the five hops.
        Assert.Equal(6, Score);
    }

    [Fact]
    public void TeleportEndsAtTheFirstMissingPlatform()
    {
        Launch();
        Platform first = Next(0f);
        ((Powerup_Teleport)Put(first, "Powerup_Teleport")).skipAmount = 12;
        // The last entry that converts to true is the highest existing platform within reach.
        Platform top = LevelManager.Instance.GetClosestPlatforms(first, 12).Last(p => p);
        Example.Tap(PlayScreen.OnClickJump);
        Example.Run(3f);
        Assert.False(P.blockInput);
        Assert.Same(top.playerAnchor, P.transform.parent);
    }

    [Fact]
    public void CannonRangeGrowsAfterFiveRoundsReachingItAndTheCannonFliesToThatScore()
    {
        Launch();
        MonetizationManager monetization = MonetizationManager.Instance;
        Assert.False(PlayScreen.cannonButton.activeSelf);
        // Five rounds reaching 25 unlock the cannon button.
        for (int i = 0; i < 5; i++) monetization.CheckCannon(25);
        UIManager.Instance.PushIn("MENU_PLAYSCREEN");
        Assert.True(PlayScreen.cannonButton.activeSelf);
        Assert.Equal(Language.Get("MENU_PLAYSCREEN_CANNONTUTORIAL"), PlayScreen.cannonLabel.text);
        Example.Tap(PlayScreen.OnClickSkipTo);
        var popup = (Popup_UseCannon)UIManager.Instance.GetActivePopup().popup;
        Assert.Equal("Fly up 25 platforms for 50 coins", popup.rangeLabel.text);
        // Without enough coins, using the cannon opens another popup on top; popping that one
        // leaves the cannon popup active again.
        popup.OnClickUse();
        UIManager.Instance.GetActivePopup().popup.PopOut();
        Assert.Same(popup, UIManager.Instance.GetActivePopup().popup);
        GameManager.Instance.ChangeCoins(60, false);
        Example.Tap(popup.OnClickUse);
        // Sixty coins minus the price of 50 leaves 10.
        Assert.Equal(10, GameManager.Instance.GetCoins());
        Assert.False(UIManager.Instance.IsAnyMenuActive() || UIManager.Instance.IsAnyPopupActive());
        // The flight ends when the player's collider is turned back on.
        Example.Run(3f, () => P.GetComponent<BoxCollider2D>().enabled);
        // Twenty-five platforms at 3 units apart puts the player at about 75.
        Assert.InRange(P.transform.position.y, 75.4f, 76f);
        Assert.DoesNotContain("sfx_cannon_air_loop", MasterAudio.playing);
        Land();
        // The landing after the flight scores 24 or 25.
        Assert.InRange(Score, 24, 25);
        Assert.Equal(GameplayState.playing, State);
        UIManager.Instance.PushIn("MENU_PLAYSCREEN");
        Assert.Equal(Language.Get("MENU_PLAYSCREEN_CANNONINCREASE"), PlayScreen.cannonLabel.text);
        // Five more rounds reaching 25 change the label to show the cannon's range.
        for (int i = 0; i < 5; i++) monetization.CheckCannon(25);
        UIManager.Instance.PushIn("MENU_PLAYSCREEN");
        Assert.Equal("Cannon: 25", PlayScreen.cannonLabel.text);
    }

    [Fact]
    public void SelectingACharacterSwapsThePlayersModel()
    {
        Launch();
        GameManager.Instance.SelectCharacter("CHARACTER_FOX", false);
        Example.Run(0.1f);
        // The fox model replaces the previous one, so only a single Character sits under the
        // animator.
        Character model = Assert.Single(P.playerAnimator.GetComponentsInChildren<Character>());
        Assert.Equal("Fox(Clone)", model.name);
        Example.Tap(PlayScreen.OnClickJump);
        // The jump is forwarded to the model's own animator.
        Assert.True(model.GetComponentInChildren<Animator>().GetBool("Jump"));
    }

    [Fact]
    public void TutorialMarksTheFirstPointAndIsGoneFromTheSecondSession()
    {
        Launch();
        Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
        FirstJump();
        Example.Run(0.1f);
        // One frame after the first landing, the tutorial's animator has HasJumped set.
        Assert.True(tutorial.GetComponent<Animator>().GetBool("HasJumped"));
        Launch(false);
        // The prefs saved by the first session remove the tutorial on the next launch.
        Assert.Null(Object.FindObjectOfType<Tutorial>());
    }
}
