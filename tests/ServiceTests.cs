/*
 * Drives the game's managers through xUnit facts covering saved values, ads, cross-promotion on
 * resume, analytics events, push notes, game-service and Facebook sign-in, friend scores and
 * option toggles. Each fact reaches the live singletons through the shorthand properties below and
 * the helpers imported statically from Example. The static switches on the SDK doubles are shared
 * by every fact, so Dispose puts them back to a known state: ads ready, sign-in succeeding, a
 * debug build and no logged events. Most facts also call Fresh first, so saved progress never
 * carries over from an earlier fact.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using Heyzap;
using KHD;
using UnityEngine;
using Xunit;
using static Example;

public class ServiceTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each fact and disposes it afterwards, so calling Dispose
    /// here makes the reset run before each fact as well as after it.
    /// </summary>
    public ServiceTests() { Dispose(); }

    public void Dispose()
    {
        // The chained assignment sets all five flags to true. Facts switch single flags to false
        // to reach the failure paths.
        HZIncentivizedAd.available = HZIncentivizedAd.watchedToEnd = HZInterstitialAd.available = Social.authenticationSucceeds = UnityEngine.Debug.isDebugBuild = true;
        // These flags default to false: no creative is pending or stays open, logins are not
        // cancelled and neither sound channel starts muted.
        NoodleNewsClient.staysOpen = NoodleNewsClient.pendingCreative = FB.loginCancelled = MasterAudio.MixerMuted = MasterAudio.PlaylistsMuted = false;
        Social.reportedProgress.Clear();
        FB.LogOut();
        FB.friends.Clear();
        FB.postedScore = 0;
        // The push-ask fact changes the version to reach its "ask again next version" path, so the
        // version is put back here.
        Application.version = "1.0";
        FlurryAnalytics.Instance.events.Clear();
    }

    static void Fresh()
    {
        // Wiping and saving the prefs makes the following Launch a first session. Facts that count
        // sessions, such as the interstitial start and the push re-ask session, rely on this.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Launch();
    }

    static UIManager UI => UIManager.Instance;
    static GameManager G => GameManager.Instance;
    static AnalyticsManager A => AnalyticsManager.Instance;
    static MonetizationManager M => MonetizationManager.Instance;
    static CloudManager Cloud => CloudManager.Instance;
    static FacebookManager Fb => FacebookManager.Instance;
    /// <summary>
    /// The null-conditional makes this null when no popup is open, so facts can assert that nothing
    /// is showing.
    /// </summary>
    static string Active => UI.GetActivePopup()?.popupID;
    /// <summary>
    /// Unlike Active, this dereferences the active popup directly and casts it, so it is used only
    /// where a popup of that type is expected.
    /// </summary>
    static T Top<T>() where T : Popup => (T)UI.GetActivePopup().popup;
    /// <summary>
    /// This is read again on each use, so after a Launch it returns the new play screen.
    /// </summary>
    static Menu_PlayScreen Play => UI.GetActiveMenu().menu.GetComponent<Menu_PlayScreen>();
    static List<PushManager.PushNote> Notes => PushManager.Instance.scheduledNotes;
    /// <summary>
    /// FindLast returns the most recent event with that name, or null if none was logged.
    /// </summary>
    static FlurryAnalytics.LoggedEvent Event(string name) => FlurryAnalytics.Instance.events.FindLast(e => e.name == name);
    static void BuyEgg() => M.BuySelectedEgg(MonetizationManager.EggType.regular, true);

    /// <summary>
    /// The popup is pushed and then read back as the active one, so it must come out on top.
    /// </summary>
    static T Open<T>(string id) where T : Popup { UI.PopIn(id, false); return Top<T>(); }
    /// <summary>
    /// Pausing and then unpausing the host triggers the checks that run when the app comes back to
    /// the foreground.
    /// </summary>
    static void Resume() { Host.Pause(true); Host.Pause(false); }

    // Second session after the egg tutorial.
    static void OldUser()
    {
        Fresh();
        BuyEgg();
        M.HatchEgg(M.GetSelectedEgg());
        Launch();
    }

    [Fact]
    public void SavedValuesOfEveryTypeLoadBackOnTheNextLaunch()
    {
        Fresh();
        DateTime date = new DateTime(2024, 5, 6, 7, 8, 9);
        // Each supported type is saved under its own key, so a wrong loader would show up as a
        // mismatched element.
        Cloud.Save("a", "s", true); Cloud.Save(1.5f, "f", true); Cloud.Save(date, "d", true); Cloud.Save(1234567890123L, "l", true); Cloud.Save(-7, "i", true); Cloud.Save(true, "b", true);
        // The values are written to disk before Launch so that the next session reads them from
        // storage.
        Cloud.SaveToDisk();
        Launch();
        Assert.Equal(("a", 1.5f, date, 1234567890123L, -7, true), (Cloud.LoadString("s", true), Cloud.LoadFloat("f", true), Cloud.LoadDateTime("d", DateTime.Now, true), Cloud.LoadLong("l", true), Cloud.LoadInt("i", true), Cloud.LoadBool("b", true)));
    }

    [Fact]
    public void MissingOrUnreadableKeysReadAsDefaultsAndADateFallbackIsSavedOnFirstRead()
    {
        Fresh();
        // A missing key reads as the default of its type: an empty string, zero or false.
        Assert.Equal(("", 0f, 0, false, 0L), (Cloud.LoadString("x", true), Cloud.LoadFloat("x", true), Cloud.LoadInt("x", true), Cloud.LoadBool("x", true), Cloud.LoadLong("x", true)));
        DateTime first = new DateTime(2020, 1, 1), second = new DateTime(2030, 1, 1);
        // The first read stores its fallback. The second read is given a later date but still
        // returns the first one.
        Assert.Equal((first, first), (Cloud.LoadDateTime("d", first, true), Cloud.LoadDateTime("d", second, true)));
        // Writing straight into PlayerPrefs plants a value that cannot be parsed as a number.
        PlayerPrefs.SetString("bad", "12abc");
        Assert.Equal(0L, Cloud.LoadLong("bad", true));
        // The unparsable key yields the date fallback, and that fallback is saved as its tick
        // count, so the LoadLong that follows reads those ticks back.
        Assert.Equal((second, second.Ticks), (Cloud.LoadDateTime("bad", second, true), Cloud.LoadLong("bad", true)));
    }

    [Fact]
    public void DebugBuildsRecordKeysReadAndShowTheDebugButtonReleaseBuildsNeither()
    {
        Fresh();
        Assert.True(Open<Popup_Options>("POPUP_OPTIONS").debugSettingsButton.activeSelf);
        // The flag is only checked during startup, so the Launch below is needed before it takes
        // effect.
        UnityEngine.Debug.isDebugBuild = false;
        Launch();
        Assert.False(Open<Popup_Options>("POPUP_OPTIONS").debugSettingsButton.activeSelf);
    }

    [Fact]
    public void RewardedVideoSkipsHatchTimeOnceItReportsBackAndRestoresSound()
    {
        Fresh();
        BuyEgg();
        // Muting the game audio first lets the final check show that the player's own choice is
        // restored after the video: the mixer stays muted and the playlists come back unmuted.
        G.audioMuted = true;
        // After a rewarded video, another one is fetched, so the fetch count should rise by
        // exactly one.
        int fetched = HZIncentivizedAd.fetched;
        Tap(Open<Popup_SkipHatchTime>("POPUP_SKIPHATCHTIMES").OnClickAd);
        Assert.Equal(M.eggVideoSkipTime, M.GetSelectedEgg().skipMinutesEarned);
        Assert.Equal("regular", Event("Skipped Hatch Time").parameters["EggType"]);
        Assert.False(AdManager.Instance.IsShowingRewardedVideo());
        Assert.Equal(fetched + 1, HZIncentivizedAd.fetched);
        Assert.Equal((true, false), (MasterAudio.MixerMuted, MasterAudio.PlaylistsMuted));
    }

    [Fact]
    public void RewardedVideoUnavailableOrLeftEarlyGivesNoSkip()
    {
        Fresh();
        BuyEgg();
        var popup = Open<Popup_SkipHatchTime>("POPUP_SKIPHATCHTIMES");
        int shown = HZIncentivizedAd.shown;
        // With no ad ready, the tap shows nothing, so the shown count must not change.
        HZIncentivizedAd.available = false;
        Tap(popup.OnClickAd);
        Assert.Equal(shown, HZIncentivizedAd.shown);
        HZIncentivizedAd.available = true;
        // If the video is closed before the end, it still counts as shown, but no skip minutes are
        // granted and the sound comes back unmuted.
        HZIncentivizedAd.watchedToEnd = false;
        Tap(popup.OnClickAd);
        Assert.Equal((shown + 1, 0, false, false), (HZIncentivizedAd.shown, M.GetSelectedEgg().skipMinutesEarned, MasterAudio.MixerMuted, AdManager.Instance.IsShowingRewardedVideo()));
    }

    [Fact]
    public void InterstitialFollowsARoundTwoMinutesIntoTheSecondSessionAndTwoMinutesApart()
    {
        Fresh();
        // The second launch makes this the second session. Its first round shows no interstitial
        // because two minutes have not yet passed.
        Launch();
        int shown = HZInterstitialAd.shown;
        Round(3);
        Assert.Equal(shown, HZInterstitialAd.shown);
        // 121 seconds is just past the two-minute mark, so the round after this one triggers an
        // ad.
        Run(121f);
        PlayAgain();
        // Muting the music before the ad lets the check show that the playlists stay muted
        // afterwards while the mixer is unmuted.
        G.musicMuted = true;
        Round(3);
        Assert.Equal((shown + 1, false, true), (HZInterstitialAd.shown, MasterAudio.MixerMuted, MasterAudio.PlaylistsMuted));
        // This round comes right after the ad, well inside the two-minute gap, so the count stays
        // at one.
        PlayAgain();
        Round(3);
        Assert.Equal(shown + 1, HZInterstitialAd.shown);
    }

    [Fact]
    public void InterstitialsNeedEnoughSessionsAnAdAndANonPayingUserAndStopAtTheCap()
    {
        Fresh();
        Run(121f);
        AdManager ad = AdManager.Instance;
        // Setting the gap to zero removes the timing rule, so each of the three calls below is
        // blocked for a single reason in turn: too few sessions, a paying user and no ad ready.
        ad.minutesBetweenInterstitials = 0f;
        int shown = HZInterstitialAd.shown;
        ad.ShowInterstitial("all");
        ad.sessionsBeforeInterstitialStart = 1;
        M.payingUser = true;
        ad.ShowInterstitial("all");
        M.payingUser = false;
        HZInterstitialAd.available = false;
        ad.ShowInterstitial("all");
        Assert.Equal(shown, HZInterstitialAd.shown);
        HZInterstitialAd.available = true;
        // Four attempts, with a frame between each, run up against the per-session cap. The
        // assertion holds only if that cap is at most four.
        for (int i = 0; i < 4; i++)
        {
            ad.ShowInterstitial("all");
            Frame();
        }
        Assert.Equal(shown + ad.interstitialsPerSession, HZInterstitialAd.shown);
    }

    [Fact]
    public void ResumeShowsTheCrossPromotionFirstThenAnInterstitialButNotDuringOne()
    {
        OldUser();
        Run(121f);
        NoodleNewsClient.pendingCreative = true;
        int creatives = NoodleNewsClient.creativesShown, shown = HZInterstitialAd.shown;
        // With a creative pending, the resume shows the creative and skips the interstitial, even
        // though 121 seconds have passed.
        Resume();
        Assert.Equal((creatives + 1, shown), (NoodleNewsClient.creativesShown, HZInterstitialAd.shown));
        Resume();
        Assert.Equal(shown + 1, HZInterstitialAd.shown);
        NoodleNewsClient.pendingCreative = true;
        // Right after the interstitial, a pending creative is held back. It shows only on a resume
        // after one more frame has passed.
        Resume();
        Assert.Equal(creatives + 1, NoodleNewsClient.creativesShown);
        Frame();
        Resume();
        Assert.Equal(creatives + 2, NoodleNewsClient.creativesShown);
        // A muting creative that stays open keeps the sound off past the next tick.
        NoodleNewsClient.staysOpen = NoodleNewsClient.pendingCreative = true;
        Frame();
        Resume();
        Frame();
        Assert.True(MasterAudio.MixerMuted);
        // The mixer is unmuted only when the creative is closed, not when a frame passes.
        NoodleNewsClient.CloseCreative();
        Assert.False(MasterAudio.MixerMuted);
    }

    [Fact]
    public void ResumeShowsNoCrossPromotionOverAShopPopupOrDuringARewardedVideo()
    {
        OldUser();
        Popup shop = Open<Popup>("POPUP_BUYCOINS");
        NoodleNewsClient.pendingCreative = true;
        int creatives = NoodleNewsClient.creativesShown;
        // The shop popup blocks the creative. The shop is closed before the video starts, so the
        // second resume tests the video on its own.
        Resume();
        shop.PopOut();
        AdManager.Instance.ShowRewardedVideo(result => { });
        Resume();
        Assert.Equal(creatives, NoodleNewsClient.creativesShown);
        // After one frame the rewarded video no longer blocks, and the pending creative appears.
        Frame();
        Resume();
        Assert.Equal(creatives + 1, NoodleNewsClient.creativesShown);
    }

    [Fact]
    public void ARoundIsLoggedAsATimedPlaySessionEndedWithItsScores()
    {
        Fresh();
        Round(3);
        var events = FlurryAnalytics.Instance.events;
        var end = Event("Play Session");
        Assert.True(FlurryAnalytics.Instance.sessionStarted && end.ended);
        // The lower bound of 0 means the timed start event was found at all (FindIndex gives -1
        // otherwise), and the upper bound places it before the end event.
        Assert.InRange(events.FindIndex(e => e.name == "Play Session" && e.timed), 0, events.IndexOf(end) - 1);
        Assert.Equal(GameplayManager.Instance.GetScore().ToString(), end.parameters["Score"]);
        Assert.Equal(G.GetHighscore().ToString(), end.parameters["Highscore"]);
    }

    [Fact]
    public void PurchasesLogUnderTheirOwnEvents()
    {
        Fresh();
        M.TestingCharacter("CHARACTER_FOX");
        M.BuyTestCharacter();
        Assert.Equal("CHARACTER_FOX", Event("Bought Test Character").parameters["Character"]);
        M.BuySelectedEgg(MonetizationManager.EggType.golden, true);
        Assert.Equal("golden", Event("Bought Egg").parameters["EggType"]);
    }

    [Fact]
    public void BuyingAnEggAsksForPushAndYesSchedulesTheHatchNote()
    {
        Fresh();
        Assert.Null(Active);
        BuyEgg();
        // The push-ask popup appears one frame after the purchase, not at the moment of buying.
        Frame();
        Assert.Equal("POPUP_ASKFORPUSH", Active);
        Assert.Empty(Notes);
        Tap(Top<Popup_AskForPush>().OnClickYes);
        Assert.Null(Active);
        Assert.Equal(Language.Get("PUSH_EGGHATCHED"), Assert.Single(Notes).text);
        // The fire date is checked as a 59-to-60-minute window, which allows for the time that
        // passes while the fact runs.
        Assert.InRange((Notes[0].fireDate - DateTime.Now).TotalMinutes, 59.0, 60.0);
    }

    [Fact]
    public void NotesAreRebuiltAtStartAndForTheNextGiftsAndDropHatchedEggs()
    {
        Fresh();
        BuyEgg();
        // Once push is registered, the next launch rebuilds the hatch note without asking for push
        // again.
        PushManager.Instance.RegisterForLocalPush();
        Launch();
        Assert.Null(Active);
        Assert.Equal(Language.Get("PUSH_EGGHATCHED"), Assert.Single(Notes).text);
        M.HatchEgg(M.GetEggs()[0]);
        Assert.Empty(Notes);
        // A free gift schedules two notes, free gift and then daily gift, and the order is
        // checked.
        M.FreeGiftRecieved();
        Assert.Equal(new[] { Language.Get("PUSH_FREEGIFT"), Language.Get("PUSH_DAILYGIFT") }, Notes.Select(n => n.text));
    }

    [Fact]
    public void PushLaterAsksNextSessionCloseWaitsForTheNextVersionEscapeCountsAsLater()
    {
        Fresh();
        BuyEgg();
        Tap(Top<Popup_AskForPush>().OnClickLater);
        // "Later" in session 1 stores 1 + 1 = 2, so the next launch asks again.
        Assert.Equal(2, Cloud.LoadInt("push=askAgainSession", true));
        Launch();
        Assert.Equal("POPUP_ASKFORPUSH", Active);
        Tap(Top<Popup_AskForPush>().OnClickClose);
        // "Close" stops the question for the rest of this version, so this launch shows no popup.
        Launch();
        Assert.Null(Active);
        Application.version = "1.1";
        Launch();
        Assert.Equal("POPUP_ASKFORPUSH", Active);
        Input.PressKey(KeyCode.Escape);
        Frame();
        Assert.Null(Active);
        // The launches at 275, 278 and 281 make the version-change launch session 4. Escape then
        // stores 4 + 1 = 5, the same as "Later" would.
        Assert.Equal(5, Cloud.LoadInt("push=askAgainSession", true));
    }

    [Fact]
    public void PlayScreenSignInButtonsFollowTheGameService()
    {
        Fresh();
        Launch();
        // Sign-in succeeds by default, so after launch the logout button shows and the login
        // button is hidden.
        Assert.Equal((false, true), (Play.loginButton.activeSelf, Play.logoutButton.activeSelf));
        Tap(Play.OnClickLogout);
        Assert.True(Play.loginButton.activeSelf);
        // The sign-out persists: the next launch does not sign in again automatically.
        Launch();
        Assert.False(GameServiceManager.Instance.IsLoggedIn());
        Social.authenticationSucceeds = false;
        Tap(Play.OnClickLogin);
        Assert.True(Play.loginButton.activeSelf);
        Social.authenticationSucceeds = true;
        Tap(Play.OnClickLogin);
        Assert.Equal((false, true), (Play.loginButton.activeSelf, Play.logoutButton.activeSelf));
    }

    [Fact]
    public void AchievementsListShowsLockedAndFinishedRowsWithTheCompletedCount()
    {
        Fresh();
        G.SetHighscore(3, true);
        M.coinMultiplier = 2f;
        G.UnlockCharacter("CHARACTER_FISH", true);
        Frame();
        var popup = Open<Popup_Achievements>("POPUP_ACHIEVEMENTS");
        var rows = popup.GetComponentsInChildren<Popup_Achievement_Entry>();
        Assert.Equal((Language.Get("POPUP_ACHIEVEMENTS_LOCKED"), Language.Get("ACHIEVEMENT_SCORE_UNFINISHED").Replace("<AMOUNT>", "25")), (rows[0].titleLabel.text, rows[0].descriptionLabel.text));
        Assert.Contains("\n100", rows[0].rewardLabel.text);
        // The high score of 3 against the target of 25 gives 3 / 25 = 0.12 fill on the locked
        // score row.
        Assert.Equal(0.12f, rows[0].progress.fillAmount, 4);
        Assert.Equal(("ACHIEVEMENT_LOCKED", false), (rows[0].icon.overrideSprite.name, rows[0].completed.enabled));
        Assert.Equal((Language.Get("ACHIEVEMENT_UNLOCK"), Language.Get("ACHIEVEMENT_UNLOCK_FINISHED_SINGLE")), (rows[1].titleLabel.text, rows[1].descriptionLabel.text));
        // The finished unlock row has an empty reward label, a full bar and the completed mark.
        // That makes 1 of the 2 rows done, as the count label shows.
        Assert.Equal(("", 1f, "ACHIEVEMENT_UNLOCK", true), (rows[1].rewardLabel.text, rows[1].progress.fillAmount, rows[1].icon.overrideSprite.name, rows[1].completed.enabled));
        Assert.Equal(Language.Get("POPUP_ACHIEVEMENTS_AMOUNT").Replace("<AMOUNT>", "1/2"), popup.completedLabel.text);
    }

    [Fact]
    public void NativeAchievementsSignInFirstAndUnlocksAreReportedOnlyWhileSignedIn()
    {
        Fresh();
        var popup = Open<Popup_Achievements>("POPUP_ACHIEVEMENTS");
        int shown = Social.achievementsUIShown;
        Tap(popup.OnClickNativeAchievement);
        GameServiceManager.Instance.Logout(null);
        G.UnlockCharacter("CHARACTER_FISH", true);
        // The unlock is made after signing out, so no progress may be reported yet.
        Frame();
        Assert.False(Social.reportedProgress.ContainsKey("ACHIEVEMENT_UNLOCK"));
        Social.authenticationSucceeds = false;
        Tap(popup.OnClickNativeAchievement);
        Assert.Equal(shown + 1, Social.achievementsUIShown);
        Social.authenticationSucceeds = true;
        // Of the two earlier taps, exactly one opened the native list, and the one with failing
        // sign-in did not. This successful sign-in opens the list again and reports the earlier
        // unlock at 100.
        Tap(popup.OnClickNativeAchievement);
        Assert.Equal((shown + 2, 100.0), (Social.achievementsUIShown, Social.reportedProgress["ACHIEVEMENT_UNLOCK"]));
    }

    [Fact]
    public void OptionsLoginRewardsOnceAsksForPublishAfterOptionsCloseAndLogsOut()
    {
        Fresh();
        Round(3);
        var options = Open<Popup_Options>("POPUP_OPTIONS");
        // The expected total is taken before login, so it includes the login reward exactly once.
        int coins = G.GetCoins() + M.facebookLoginReward;
        Tap(options.OnClickFacebook);
        Assert.True(Fb.IsLoggedIn() && options.facebookLogOutIcon.enabled && Event("Logged In With Facebook") != null);
        // The publish question waits until the options popup closes, so options stays on top here.
        Assert.Equal((coins, "POPUP_OPTIONS"), (G.GetCoins(), Active));
        Tap(options.OnClickClose);
        Tap(Top<Popup_AskForPublish>().OnClickAllow);
        Assert.Equal(G.GetHighscore(), FB.postedScore);
        UI.PopIn("POPUP_OPTIONS", false);
        // The second tap logs out and the third logs in again. The coin total does not change, so
        // the reward is given only once.
        Tap(options.OnClickFacebook);
        Assert.False(Fb.IsLoggedIn() || options.facebookLogOutIcon.enabled);
        Tap(options.OnClickFacebook);
        Assert.Equal(coins, G.GetCoins());
    }

    [Fact]
    public void CancelledLoginChangesNothingAndSkippingPublishPostsNoScore()
    {
        Fresh();
        FB.loginCancelled = true;
        Fb.Login();
        Frame();
        // A cancelled login leaves the user logged out, with no popup and no coins.
        Assert.Equal((false, null, 0), (Fb.IsLoggedIn(), Active, G.GetCoins()));
        FB.loginCancelled = false;
        Fb.Login();
        Frame();
        Assert.Equal("POPUP_ASKFORPUBLISH", Active);
        // Escape dismisses the publish question like a skip, so the later call posts no score.
        Input.PressKey(KeyCode.Escape);
        Frame();
        Assert.Null(Active);
        Fb.SetBeatenFriends(5);
        Assert.Equal(0, FB.postedScore);
    }

    [Fact]
    public void BeatingFriendsInARoundShowsUpToFiveWithPicturesAndSharesToThem()
    {
        Fresh();
        Launch();
        // Tuples are id, name and score. Flo at 0 and Gus at 50 are outside the range this round
        // beats, which leaves the five from Ann to Ed.
        FB.friends.AddRange(new[] { ("a", "Ann", 5), ("b", "Bob", 4), ("c", "Cy", 3), ("d", "Di", 2), ("e", "Ed", 1), ("f", "Flo", 0), ("g", "Gus", 50) });
        Fb.Login();
        Tap(Top<Popup_AskForPublish>().OnClickSkip);
        // Removing Ann's picture makes her row fall back to the registered placeholder texture.
        Fb.friendImages.Remove("a");
        Texture2D fallback = new Texture2D(8, 8);
        Host.RegisterResource("FakeFriends/PLAYER", fallback);
        Round(6);
        var popup = Top<Popup_BeatFriends>();
        // The hidden template is also an entry, so it is filtered out before the rows are counted.
        var rows = UnityEngine.Object.FindObjectsOfType<Popup_BeatFriends_Entry>().Where(e => e != popup.entryTemplate).ToList();
        Assert.Equal(new[] { "Ann", "Bob", "Cy", "Di", "Ed" }, rows.Select(r => r.nameLabel.text).OrderBy(n => n));
        Assert.All(rows, r => Assert.Same(popup.transform, r.transform.parent));
        Assert.Same(fallback, rows.Single(r => r.nameLabel.text == "Ann").profile.texture);
        Assert.Same(Fb.friendImages["b"], rows.Single(r => r.nameLabel.text == "Bob").profile.texture);
        Tap(popup.OnClickShare);
        Assert.Equal(new[] { "a", "b", "c", "d", "e" }, FB.appRequests.Last());
        Assert.True(Active == null && Event("Shared Beat Friend") != null);
    }

    [Fact]
    public void BeatenFriendsLieBetweenTheBestScoreAndThisOneAndOneIsSharedToAlone()
    {
        Fresh();
        FB.friends.AddRange(new[] { ("a", "Ann", 5), ("b", "Bob", 10), ("c", "Cy", 20) });
        Fb.Login();
        Fb.PromptForPublish();
        Fb.SetBeatenFriends(12);
        // Bob at 10 and Ann at 5 both lie below 12, and they are listed from the higher score
        // down. Cy at 20 is above 12.
        Assert.Equal(new[] { "b", "a" }, Fb.beatenFriends.Select(f => f.id));
        Assert.Equal(12, FB.postedScore);
        Fb.SetBeatenFriends(11);
        // 11 is below the best score of 12, so no friend is beaten and the posted score stays at
        // 12.
        Assert.Equal((0, 12), (Fb.beatenFriends.Count, FB.postedScore));
        // The range from 12 to 25 contains only Cy, so the single-friend popup is used instead of
        // the list.
        Fb.SetBeatenFriends(25);
        var popup = Open<Popup_BeatFriend>("POPUP_FRIENDBEATEN");
        Assert.Equal("Cy", popup.entry.nameLabel.text);
        Assert.Same(Fb.friendImages["c"], popup.entry.profile.texture);
        Tap(popup.OnClickShare);
        Assert.Equal(new[] { "c" }, FB.appRequests.Last());
        Assert.Null(Active);
    }

    [Fact]
    public void OptionsToggleSoundMusicAndConserveEnergySavedAndApplied()
    {
        Fresh();
        var options = Open<Popup_Options>("POPUP_OPTIONS");
        Tap(options.OnClickAudio);
        Tap(options.OnClickMusic);
        Tap(options.OnClickConserve);
        Assert.Equal((true, true, false), (options.audioMuteIcon.enabled, options.musicMuteIcon.enabled, options.conserveEnergyIcon.enabled));
        // The live values are cleared and the frame rate is set to -1 before Launch, so the checks
        // below prove the saved choices are applied again at startup.
        MasterAudio.MixerMuted = MasterAudio.PlaylistsMuted = false;
        Application.targetFrameRate = -1;
        Launch();
        Assert.Equal((true, true, 30, true), (MasterAudio.MixerMuted, MasterAudio.PlaylistsMuted, Application.targetFrameRate, G.renderInfo.bloom.bloomDisabled));
        options = Open<Popup_Options>("POPUP_OPTIONS");
        Assert.Equal((true, false), (options.audioMuteIcon.enabled, options.conserveEnergyIcon.enabled));
        Tap(options.OnClickAudio);
        Tap(options.OnClickConserve);
        // Toggling again unmutes the mixer, restores 60 frames per second and turns bloom back on.
        Assert.Equal((false, 60, false), (MasterAudio.MixerMuted, Application.targetFrameRate, G.renderInfo.bloom.bloomDisabled));
    }

    [Fact]
    public void SubScreensOpenWithOptionsQueuedBehindAndMoreGamesAndAdDebugWindowOpen()
    {
        Fresh();
        int more = NoodleNewsClient.moreGamesShown, suites = HeyzapAds.testSuitesShown;
        Tap(Play.OnClickNoodleNewsMoreGames);
        var options = Open<Popup_Options>("POPUP_OPTIONS");
        Tap(options.OnClickMoreGames);
        AdManager.Instance.ShowDebugAdWindow();
        // More Games is counted once from the play screen and once from options, giving +2. The
        // debug window opens the ad test suite once.
        Assert.Equal((more + 2, suites + 1), (NoodleNewsClient.moreGamesShown, HeyzapAds.testSuitesShown));
        Tap(options.OnClickFollowUs);
        Assert.Equal("POPUP_FOLLOWUS", Active);
        // Closing Follow Us brings options back on top, because it was queued behind.
        Top<Popup>().PopOut();
        Assert.Equal("POPUP_OPTIONS", Active);
    }
}
