/*
 * Tests the progress and monetization rules: values read at launch, resets after a version update,
 * popups and end-screen entries after a round, cannon range, character trials, eggs and their
 * hatch timers, free and daily gifts, video rewards, the tutorial steps and the play screen.
 * Launch clears PlayerPrefs and writes the given key/value pairs. It turns on the ad, video and
 * social-login success flags and clears the Facebook token, then boots the game. Tests drive the
 * manager directly (Rounds ends sessions without playing) or the UI through PlayRound and Example
 * taps. Many of them relaunch with Example.Launch to check what was saved, and each launch counts
 * one more session.
 */
using System;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using Heyzap;
using UnityEngine;
using Xunit;
using EggType = MonetizationManager.EggType;
using TS = MonetizationManager.TutorialState;

public class ProgressTests
{
    static MonetizationManager M => MonetizationManager.Instance;
    static GameManager G => GameManager.Instance;
    static Menu_MainScreen Main => Example.MainScreen;
    static string Menu => UI.GetActiveMenu().menuID;
    static string Selected => G.GetSelectedCharacter(false).id;
    /// <summary>
    /// Returns null when no entry qualifies. The id returned can differ from the one asked for: a
    /// running trial answers "TEST_CHARACTER" with "BUY_CHARACTER".
    /// </summary>
    static string Entry(string id) => M.EntryRequirementsMet(id)?.entryID;
    static UIManager UI => UIManager.Instance;
    /// <summary>
    /// Returns null when no popup is open.
    /// </summary>
    static string Popup => UI.GetActivePopup()?.popupID;
    static Menu_PlayScreen PlayScreen => (Menu_PlayScreen)UI.menus[0].menu;
    static Menu_MainScreen_Alternative_Eggs Eggs => (Menu_MainScreen_Alternative_Eggs)Main.eggsAlternative;
    /// <summary>
    /// Saved timestamps are DateTime ticks written as text, offset from now by the given minutes.
    /// For example, Ticks(-120) is two hours ago and Ticks(60.5) is an hour and a half minute
    /// ahead.
    /// </summary>
    static string Ticks(double minutes) => DateTime.Now.AddMinutes(minutes).Ticks.ToString();
    static int Diamonds => PlayerPrefs.GetInt("game=diamonds");
    static void Save(string name, string value) => PlayerPrefs.SetString("monetization=" + name, value);

    /// <summary>
    /// Names that already contain '=' (such as "game=coins") are used as they are. Any other name
    /// gets the "monetization=" prefix. The value's runtime type picks the setter; any value that
    /// is not an int or a float is cast to string.
    /// </summary>
    static void Launch(params (string key, object value)[] saved)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (name, value) in saved)
        {
            string key = name.Contains('=') ? name : "monetization=" + name;
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)value);
        }
        PlayerPrefs.Save();
        // Ads are available and watched to the end, and social sign-in succeeds. Single tests turn
        // these off and back on.
        HZIncentivizedAd.available = HZIncentivizedAd.watchedToEnd = Social.authenticationSucceeds = true;
        AccessToken.CurrentAccessToken = null;
        Example.Launch();
    }

    /// <summary>
    /// Writes the five saved keys of one egg slot. minutes sets the purchase time, so Egg(0, 1,
    /// -120) is an egg bought two hours ago in slot 0.
    /// </summary>
    static (string, object)[] Egg(int slot, int typeBought, double minutes, int bought = 1, int hatched = 0, int typeUsed = 0)
    {
        string k = "egg" + slot;
        return new (string, object)[] { (k + "eggsBought", bought), (k + "eggsHatched", hatched), (k + "eggTypeBought", typeBought), (k + "eggTypeUsed", typeUsed), (k + "purchaseTime", Ticks(minutes)) };
    }

    // A round from the play screen: jumps whenever the player stands, until a miss ends it.
    static void PlayRound()
    {
        Player player = G.renderInfo.player;
        Example.Tap(PlayScreen.OnClickJump);
        Example.Run(60f, () => GameplayManager.Instance.GetState() == GameplayState.endSession, () => { if (!player.isInAir) Input.SetTouches(new Touch { phase = TouchPhase.Ended }); });
        // One more second lets the end screen come up before the menu is checked.
        Example.Run(1f);
        Assert.Equal("MENU_MAINSCREEN", Menu);
    }

    /// <summary>
    /// Ends count sessions with score 0 and every flag false, without playing.
    /// </summary>
    static void Rounds(int count) { for (int i = 0; i < count; i++) M.SessionEnded(0, false, false, false); }

    [Fact]
    public void LaunchCountsTheSessionAndKeepsEverySavedValue()
    {
        // The saved count of 4 plus two launches gives 6. The saved follow flag hides FOLLOW_US.
        Launch(("sessionCount", 4), ("collectedScore", 40), ("lastCollectedScore", 30), ("hasFollowedUs", 1), ("cannonRange", 25));
        Example.Launch();
        Assert.Equal(6, M.sessionCount);
        Assert.Equal(40, M.collectedScore);
        Assert.Equal(30, M.lastCollectedScore);
        Assert.Equal(25, M.GetCannon().cannonRange);
        Assert.Null(Entry("FOLLOW_US"));
    }

    [Fact]
    public void NewerVersionResetsRateAndInviteFlagsAndAReloadCountsNothing()
    {
        // The saved version 0.9 is older than the running one, so the launch is an update. The
        // rate flag is reset, which brings RATE_GAME back, the invite flag is saved as 0, and the
        // saved multiplier of 0.5 comes back as 1.
        Launch(Egg(1, 1, 300).Concat(new (string, object)[] { ("latestGameVersionPlayed", 0.9f), ("sessionCount", 1), ("hasRatedGameVersion", 1), ("hasInvitedFriends", 1), ("coinMultiplier", 0.5f) }).ToArray());
        Assert.True(M.gameWasUpdated);
        Assert.NotNull(Entry("RATE_GAME"));
        Assert.Equal(0, PlayerPrefs.GetInt("monetization=hasInvitedFriends"));
        Assert.Equal(1f, M.coinMultiplier);
        // The egg was saved with a purchase time 300 minutes ahead, but it still reports no more
        // than an hour to hatch.
        Assert.InRange(M.GetTimeToHatch(M.GetEggs()[1]).TotalMinutes, 59, 60);
        // The saved 1 became 2 at launch, and reloading with LoadProgress(true) leaves it at 2.
        M.LoadProgress(true);
        Assert.Equal(2, M.sessionCount);
        Example.Launch();
        // A second launch on the same version is not an update.
        Assert.False(M.gameWasUpdated);
        // A French device reads 1.1 as a newer version; 1.2.3 is no plain number and is not.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        Application.version = "1.1";
        Example.Launch();
        Assert.True(M.gameWasUpdated);
        Application.version = "1.2.3";
        Example.Launch();
        Assert.False(M.gameWasUpdated);
        // Both the culture and the version are put back so later tests run on "1.0" in the default
        // culture.
        CultureInfo.CurrentCulture = culture;
        Application.version = "1.0";
    }

    [Fact]
    public void ScorePopupsSkipTheFirstTwoRoundsAndMissionRounds()
    {
        Launch();
        var beaten = FacebookManager.Instance.beatenFriends;
        beaten.Add(default);
        M.SessionEnded(5, true, true, false);
        M.SessionEnded(5, true, true, false);
        // Two rounds and then a round flagged in the last argument: none of them opens a score
        // popup.
        M.SessionEnded(5, true, true, true);
        Assert.Null(Popup);
        M.SessionEnded(5, true, true, false);
        beaten.Add(default);
        M.SessionEnded(5, false, true, false);
        // With two beaten friends, closing the single-friend popup shows the plural one next.
        Assert.Equal("POPUP_FRIENDBEATEN", Popup);
        UI.GetActivePopup().popup.PopOut();
        Assert.Equal("POPUP_FRIENDSBEATEN", Popup);
    }

    [Fact]
    public void SpecialOfferOnceEveryThirdSessionWithoutAScorePopup()
    {
        // The saved 2 makes this the third session.
        Launch(("sessionCount", 2));
        M.SessionEnded(1, true, false, false);
        UI.GetActivePopup().popup.PopOut();
        Assert.Null(Popup);
        // The round that showed a score popup brought no offer. The next plain round brings it.
        Rounds(1);
        Assert.Equal("POPUP_SPECIALOFFER", Popup);
        UI.GetActivePopup().popup.PopOut();
        // After being shown once, the offer does not come back in the same session.
        Rounds(1);
        Assert.Null(Popup);
        Example.Launch();
        // The relaunch makes this the fourth session, and still no offer.
        Rounds(1);
        Assert.Null(Popup);
    }

    [Fact]
    public void CannonRangeRisesAfterFiveRoundsReachingTheNextStep()
    {
        Launch();
        // Only four of these five rounds reach 25, because the 24 does not, so the range stays 0.
        foreach (int score in new[] { 24, 25, 30, 25, 25 }) M.SessionEnded(score, false, false, false);
        Assert.Equal(0, M.GetCannon().cannonRange);
        // This is the fifth round at 25 or more, and it raises the range and sets the flag.
        M.SessionEnded(25, false, false, false);
        Assert.True(M.GetCannon().justIncreasedRange);
        M.SessionEnded(49, false, false, false);
        M.SessionEnded(50, false, false, false);
        // The flag only marks the raise. Two later rounds without a raise clear it.
        Assert.False(M.GetCannon().justIncreasedRange);
        Example.Launch();
        Assert.Equal(25, M.GetCannon().cannonRange);
        // The range is saved and read back at launch, together with the number of earned
        // increases.
        Assert.Equal(6, M.GetCannon().increasesEarned);
    }

    [Fact]
    public void TrialOfferShowsThreeLockedModelsAndAClickStartsTheTrial()
    {
        Launch(("sessionCount", 2));
        var alt = (Menu_MainScreen_Alternative_TestCharacter)Main.testCharacterAlternative;
        var slots = alt.testCharacters;
        UnityEngine.Random.InitState(9); // third roll < 0.1: the trial
        // Ending the session rolls the end-screen alternative. The seed above makes the trial
        // offer win.
        GameplayManager.Instance.SetState(GameplayState.endSession);
        Example.Run(0.1f);
        foreach (var slot in slots)
        {
            Assert.False(slot.character.isUnlocked);
            Transform model = slot.root.transform.GetChild(0);
            Assert.Equal(slot.character.asset + "(Clone)", model.name);
            // Each slot shows a locked character's model on the UI layer.
            Assert.Equal(LayerMask.NameToLayer("UI"), model.gameObject.layer);
        }
        G.UnlockCharacter(slots[0].character.id, true);
        string kept = slots[2].character.id;
        // After the first slot's character is unlocked, Setup moves the locked ones up: slot 2's
        // character moves to slot 1 and slot 2 hides.
        alt.Setup();
        Assert.False(slots[2].root.activeSelf);
        Assert.Equal(kept, slots[1].character.id);
        alt.OnClickCharacter(slots[1].root);
        Assert.Equal(kept, Selected);
        // Clicking starts a three-round trial with that character and goes to the play screen.
        Assert.Equal(3, M.GetTestsLeft());
        Assert.Equal("MENU_PLAYSCREEN", Menu);
    }

    [Fact]
    public void TrialLastsThreeRoundsThenTheOldCharacterComesBackUnlessBought()
    {
        Launch(("sessionCount", 1));
        Main.TestCharacter("CHARACTER_OWL");
        Rounds(2);
        Assert.Equal(1, M.GetTestsLeft());
        // During the trial the entry offers to buy the character.
        Assert.Equal("BUY_CHARACTER", Entry("TEST_CHARACTER"));
        Assert.Equal("CHARACTER_OWL", Selected);
        Rounds(1);
        Assert.Equal(0, M.GetTestsLeft());
        // Once the last trial round ends, the first character comes back.
        Assert.Equal("CHARACTER_CHICK", Selected);
        Rounds(1);
        // A round after a trial ends offers no trial entry.
        Assert.Null(Entry("TEST_CHARACTER"));
        Main.TestCharacter("CHARACTER_FOX");
        Rounds(1);
        M.BuyTestCharacter();
        Rounds(3);
        Assert.True(G.GetCharacter("CHARACTER_FOX").isUnlocked);
        Assert.Equal("CHARACTER_FOX", Selected);
        // A character bought during its trial stays selected and unlocked through the remaining
        // rounds, and the trial counter goes below zero.
        Assert.True(M.GetTestsLeft() < 0);
        // A launch in the middle of a trial starts with the first character.
        Main.TestCharacter("CHARACTER_OWL");
        Rounds(1);
        Example.Launch();
        Assert.Equal("CHARACTER_CHICK", Selected);
    }

    [Fact]
    public void EndscreenEntriesTakePriorityWithinTheHeightWithOneInteractable()
    {
        Launch(("sessionCount", 1));
        Assert.Equal(new[] { "LOGIN_WITH_FACEBOOK", "COINS_LEFT_TO_COLLECT", "DAILY_MISSION" }, M.GetEndscreenEntries(3, 3));
        Assert.Equal(new[] { "LOGIN_WITH_FACEBOOK" }, M.GetEndscreenEntries(1, 3));
        // 300 coins make the mystery box affordable. It is then the only entry returned for (3,
        // 3), while (3, 2) returns the login and daily mission entries without it.
        G.ChangeCoins(300, true);
        Assert.Equal(new[] { "BUY_MYSTERY_BOX" }, M.GetEndscreenEntries(3, 3));
        Assert.Equal(new[] { "LOGIN_WITH_FACEBOOK", "DAILY_MISSION" }, M.GetEndscreenEntries(3, 2));
        // When no character is left locked, the mystery box is no longer offered.
        foreach (var character in G.characters) G.UnlockCharacter(character.id, true);
        Assert.Null(Entry("BUY_MYSTERY_BOX"));
    }

    [Fact]
    public void RolledOffersNeedTheirRollAndNoCoinMultiplier()
    {
        Launch(("sessionCount", 2));
        UnityEngine.Random.InitState(4); // first two rolls > 0.75
        Rounds(1);
        Assert.NotNull(Entry("STARTER_PACK"));
        Assert.NotNull(Entry("COIN_DOUBLER"));
        Assert.Null(Entry("TEST_CHARACTER"));
        // Both rolled offers need a multiplier of 1.
        M.coinMultiplier = 2;
        Assert.Null(Entry("STARTER_PACK"));
        Assert.Null(Entry("COIN_DOUBLER"));
    }

    [Fact]
    public void EndScreenShowsTheEggsAndAnEggBoughtThroughThePopupWaitsInItsSlot()
    {
        Launch(("game=coins", 300));
        PlayRound();
        Assert.Contains("entries: BUY_MYSTERY_BOX", Example.Trace);
        Assert.False(Main.testCharacterAlternative.gameObject.activeSelf || Main.loginAlternative.gameObject.activeSelf);
        // Every slot shows its nest and buy button and is marked purchaseable.
        Assert.All(Eggs.eggs, e => Assert.True(e.nestInstance && e.buyButton.activeSelf && e.eggSlotAnimator.GetBool("Purchaseable")));
        Assert.False(Eggs.eggs[0].buyWithCoinsLabel.gameObject.activeSelf);
        Eggs.OnClickBuyEgg(Eggs.eggs[2].root);
        Assert.Same(M.GetEggs()[2], M.GetSelectedEgg());
        var popup = (Popup_BuyEgg)UI.GetActivePopup().popup;
        // The golden egg costs diamonds the player lacks, so the diamond shop opens. Closing it
        // returns to the egg popup.
        popup.OnClickGolden();
        Assert.Equal("POPUP_BUYDIAMONDS", Popup);
        UI.GetActivePopup().popup.PopOut();
        Assert.Equal("POPUP_BUYEGG", Popup);
        Example.Run(0.5f);
        int coins = G.GetCoins();
        Example.Tap(popup.OnClickRegular);
        // A regular egg costs 250 coins and closes the popup.
        Assert.Equal(coins - 250, G.GetCoins());
        Assert.Equal("MENU_MAINSCREEN", Menu);
        var egg = Eggs.eggs[2];
        Assert.Equal("Just Bought", egg.eggInstance.CurrentState);
        // A new egg shows just under an hour, "59:5x", and waits in slot 2. Slot 0 stays empty.
        Assert.StartsWith("59:5", egg.timerLabel.text);
        Assert.True(egg.eggSlotAnimator.GetBool("Waiting"));
        Assert.False(Eggs.eggs[0].eggInstance);
    }

    [Fact]
    public void EggsScreenAnimatesEachEggOnceAndHatchingUnlocksAndSharesACharacter()
    {
        Launch(Egg(0, 1, -120).Concat(Egg(1, 2, -5)).ToArray());
        PlayRound();
        var ready = Eggs.eggs[0];
        var waiting = Eggs.eggs[1];
        // The egg bought two hours ago is ready and shows no timer.
        Assert.True(ready.eggInstance.GetBool("ReadyToHatch"));
        Assert.True(ready.eggSlotAnimator.GetBool("Hatchable"));
        Assert.Equal("", ready.timerLabel.text);
        Assert.False(waiting.eggInstance.GetBool("ReadyToHatch"));
        // The egg bought five minutes ago shows just under ten minutes left.
        Assert.StartsWith("09:5", waiting.timerLabel.text);
        Example.Tap(() => Eggs.OnClickHatchEgg(ready.root));
        Assert.Equal("MENU_HATCHEGG", Menu);
        Assert.Equal(2, G.GetCharactersUnlockedCount());
        // Hatching unlocks a second character and opens its share popup, without selecting it.
        Assert.True(G.GetSharedCharacter().isUnlocked && Selected != G.GetSharedCharacter().id);
        Assert.Equal(G.GetSharedCharacter().name, ((Popup_ShareCharacter)UI.GetActivePopup().popup).nameLabel.text);
        UI.GetActivePopup().popup.PopOut();
        Example.Tap(((Menu_HatchEgg)UI.GetActiveMenu().menu).OnClickContinue);
        // After Continue the slot is emptied and can be bought again.
        Assert.False(ready.eggInstance);
        Assert.True(ready.eggSlotAnimator.GetBool("Purchaseable"));
    }

    [Fact]
    public void EggsScreenBuyButtonAndPriceLabelRules()
    {
        Launch(Egg(0, 3, -5, 2, 1, 1).Concat(Egg(1, 2, -5)).Concat(Egg(2, 2, -5)).Append(("game=coins", 300)).ToArray());
        PlayRound();
        // With 300 coins, slot 1 shows a coin label with the 250 price instead of its buy button.
        Assert.False(Eggs.eggs[1].buyButton.activeSelf);
        Assert.True(Eggs.eggs[1].buyWithCoinsLabel.gameObject.activeSelf);
        Assert.Equal("Hatch an egg for 250<nobr> </nobr><sprite name=coin>\n", Eggs.eggs[1].buyWithCoinsLabel.text);
        M.HatchEgg(M.GetEggs()[2]);
        G.ChangeCoins(-100, true);
        Eggs.Setup();
        // After slot 2 hatches and the coins drop by 100, to 200, below the price, slot 1 shows
        // its buy button again.
        Assert.True(Eggs.eggs[1].buyButton.activeSelf);
        Assert.False(Eggs.eggs[1].buyWithCoinsLabel.gameObject.activeSelf);
    }

    [Fact]
    public void SkipPopupShortensTheWaitAndClosesAtZero()
    {
        Launch(Egg(0, 1, -15).Append(("game=diamonds", 5)).ToArray());
        PlayRound();
        Eggs.OnClickSkip(Eggs.eggs[0].root);
        Example.Frame();
        var popup = (Popup_SkipHatchTime)UI.GetActivePopup().popup;
        Assert.Same(M.GetEggs()[0], M.GetSelectedEgg());
        // The egg was bought 15 minutes ago, so about 45 minutes are left, shown as "44:5x".
        Assert.StartsWith("44:5", popup.timeLabel.text);
        popup.OnClickDiamonds();
        Example.Frame();
        Assert.StartsWith("14:5", popup.timeLabel.text);
        // One diamond tap cuts 30 minutes, from about 45 to about 15, and spends one of the 5
        // diamonds.
        Assert.Equal(4, Diamonds);
        popup.OnClickAd();
        Example.Run(0.1f);
        // A watched video covers the remaining 15 minutes. The wait reaches zero and the popup
        // closes.
        Assert.NotEqual("POPUP_SKIPHATCHTIMES", Popup);
        Assert.Equal("MENU_MAINSCREEN", Menu);
    }

    [Fact]
    public void SkipPopupChargesItsLabelledCostAndSkipsOnlyForAWatchedVideo()
    {
        Launch(Egg(0, 1, 0).Append(("game=diamonds", 3)).ToArray());
        M.diamondSkipCost = 2;
        M.SelectEgg(M.GetEggs()[0]);
        UI.PopIn("POPUP_SKIPHATCHTIMES", false);
        var popup = (Popup_SkipHatchTime)UI.GetActivePopup().popup;
        Assert.Equal("2", popup.diamondSkipCostLabel.text);
        popup.OnClickDiamonds();
        popup.OnClickDiamonds();
        // The first tap pays 2 of 3 diamonds for 30 minutes. The second cannot pay, so it opens
        // the diamond shop and changes nothing.
        Assert.Equal(1, Diamonds);
        Assert.Equal(30, M.GetEggs()[0].skipMinutesEarned);
        Assert.Equal("POPUP_BUYDIAMONDS", Popup);
        UI.GetActivePopup().popup.PopOut();
        Assert.Equal("POPUP_SKIPHATCHTIMES", Popup);
        HZIncentivizedAd.available = false;
        Example.Run(1.1f);
        HZIncentivizedAd.available = true;
        // When the video is unavailable for over a second, the ad button is hidden.
        Assert.False(popup.adRoot.activeSelf);
    }

    [Fact]
    public void EggsHatchAfterTheirWaitLessSkipsAndAreSavedPerSlot()
    {
        Launch();
        M.BuySelectedEgg(EggType.regular, true);
        var first = M.GetSelectedEgg();
        M.SkippedWaitTime(first, 15);
        // A regular egg waits 60 minutes, and a 15-minute skip leaves 45.
        Assert.InRange(M.GetTimeToHatch(first).TotalMinutes, 44.9, 45);
        M.BuySelectedEgg(EggType.golden, true);
        M.HatchEgg(first);
        Assert.Equal(EggType.empty, first.eggType);
        M.BuySelectedEgg(EggType.golden, true);
        // A new purchase fills the first empty slot, which is the one just hatched.
        Assert.Same(first, M.GetSelectedEgg());
        // A golden egg waits 15 minutes.
        Assert.InRange(M.GetTimeToHatch(first).TotalMinutes, 14.9, 15);
        Example.Launch();
        Assert.Equal(new[] { EggType.golden, EggType.golden, EggType.empty }, M.GetEggs().Select(e => e.eggType));
        Assert.Equal(1, M.GetEggsHatched());
        // Slot contents and the hatched and purchased counts survive a relaunch.
        Assert.Equal(3, M.GetEggsPurchased());
    }

    [Fact]
    public void RemindsToBuyAnEggOnTheThirdRoundOncePerSession()
    {
        Launch(Egg(0, 2, -100, 2, 2, 2).Append(("game=coins", 300)).ToArray());
        // Only the third call of a session reminds, and later calls in the same session do not.
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(_ => M.ShouldRemindToBuyEgg()));
        Example.Launch();
        M.ShouldRemindToBuyEgg();
        M.ShouldRemindToBuyEgg();
        M.BuySelectedEgg(EggType.regular, true);
        // A purchase restarts the count, so the third call after it reminds again.
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(_ => M.ShouldRemindToBuyEgg()));
    }

    [Fact]
    public void DailyGiftJoinsTheEndScreenAfterAFreeGiftFromTheSecondRound()
    {
        Launch();
        M.FreeGiftRecieved();
        PlayRound();
        // The first round after a free gift does not offer the daily gift yet. The second round
        // does.
        Assert.DoesNotContain("DAILY_GIFT", Example.Trace.Last(l => l.StartsWith("entries:")));
        Example.PlayAgain();
        PlayRound();
        Assert.Equal("entries: COINS_LEFT_TO_COLLECT, COUNTDOWN_FREE_GIFT, DAILY_GIFT", Example.Trace.Last(l => l.StartsWith("entries:")));
    }

    [Fact]
    public void FreeGiftWaitsGrowToTheMaximumAndTheDailyGiftNeedsOne()
    {
        Launch(("sessionCount", 1));
        Assert.False(M.IsDailyGiftAvailable());
        var waits = Enumerable.Range(0, 13).Select(_ => { M.FreeGiftRecieved(); return (int)Math.Round(M.GetTimeToNextGift().TotalMinutes); });
        // Each free gift makes the next wait 30 minutes longer, up to 360: the 12th and 13th gifts
        // both wait 360.
        Assert.Equal(new[] { 30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330, 360, 360 }, waits);
        // The daily gift needs at least one free gift. Taking it makes it unavailable again.
        Assert.True(M.IsDailyGiftAvailable());
        M.DailyGiftRecieved();
        Assert.False(M.IsDailyGiftAvailable());
    }

    [Fact]
    public void StreakCountsDaysFromItsStartAndAMissedDayRestartsIt()
    {
        Launch(("sessionCount", 1), ("freeGiftsRecieved", 1), ("dailyRewardStartDate", Ticks(-3 * 1440 - 60)), ("nextDailyGift", Ticks(0)));
        Assert.True(M.IsDailyGiftAvailable());
        // A start 3 days and 1 hour ago makes this the fourth day in a row, which is a special
        // gift.
        Assert.Equal(4, M.GetDaysInRowReturned());
        Assert.True(M.IsNextDailyGiftSpecial());
        Save("nextDailyGift", Ticks(-2 * 1440));
        Example.Launch();
        Assert.True(M.IsDailyGiftAvailable());
        // A gift that came due two days ago means a day was missed, so the streak starts again at
        // 1.
        Assert.Equal(1, M.GetDaysInRowReturned());
        Assert.False(M.IsNextDailyGiftSpecial());
    }

    [Fact]
    public void FreeCoinsVideoWaitsForItsCooldownUnlessCoinsAreNearAnEgg()
    {
        Launch(("nextVideoToWatch", Ticks(-1)));
        Assert.NotNull(Entry("FREE_COINS"));
        M.VideoWatched();
        // Watching a video starts a cooldown that hides the entry.
        Assert.Null(Entry("FREE_COINS"));
        G.ChangeCoins(230, true);
        Example.Launch();
        // With 230 coins, close to an egg's 250, the entry shows despite the cooldown, but only
        // while a video is available.
        Assert.NotNull(Entry("FREE_COINS"));
        HZIncentivizedAd.available = false;
        Assert.Null(Entry("FREE_COINS"));
        HZIncentivizedAd.available = true;
    }

    [Fact]
    public void TutorialStepsFollowEggsRoundsAndTheFreeGift()
    {
        Launch(("game=coins", 300));
        // Runs one step and returns the tutorial state reached after it.
        TS After(Action step) { step(); return M.tutorialState; }
        Assert.Equal(new[] { TS.buyFirstEgg, TS.hatchFirstEgg, TS.disabled, TS.getFreeGift, TS.buySecondEgg, TS.disabled },
            new[] { M.tutorialState, After(() => M.BuySelectedEgg(EggType.regular, true)), After(() => M.HatchEgg(M.GetSelectedEgg())), After(() => Rounds(2)), After(M.FreeGiftRecieved), After(() => M.BuySelectedEgg(EggType.regular, true)) });
    }

    [Fact]
    public void PlayScreenTakesItsTutorialFormOnlyOnTheFirstPlay()
    {
        Launch();
        var screen = PlayScreen;
        GameObject[] parts = { screen.logo, screen.optionsButtonRoot, screen.noodleNewsMoreGamesButtonRoot, screen.logoutButton };
        // On the first play the logo, menu buttons and login and logout buttons are hidden.
        Assert.All(parts.Append(screen.loginButton), b => Assert.False(b.activeSelf));
        Tutorial tutorial = HUD.Instance.GetComponentInChildren<Tutorial>();
        PlayRound();
        // Playing the first round marks the tutorial as jumped.
        Assert.True(tutorial.GetComponent<Animator>().GetBool("HasJumped"));
        Example.PlayAgain();
        Assert.All(parts, b => Assert.True(b.activeSelf));
        Example.Launch();
        Example.Frame();
        // On a later launch the tutorial object is gone one frame in.
        Assert.Null(UnityEngine.Object.FindObjectOfType<Tutorial>());
    }

    [Fact]
    public void PlayScreenPollsSignInOpensPopupsAndEscapeQuitsWithoutOne()
    {
        Launch(("sessionCount", 1));
        var screen = PlayScreen;
        screen.OnClickStarterPack();
        Assert.Equal("POPUP_STARTERPACK", Popup);
        screen.OnClickOptions();
        Assert.Equal("POPUP_OPTIONS", Popup);
        Input.PressKey(KeyCode.Escape);
        Example.Frame();
        // The first Escape is taken by the open popup and does not quit. The second one quits.
        Assert.DoesNotContain("Application.Quit", Example.Trace);
        Input.PressKey(KeyCode.Escape);
        Example.Frame();
        Assert.Contains("Application.Quit", Example.Trace);
    }

    [Fact]
    public void StarterPackCountdownDropsZeroPartsAndHidesOnPurchase()
    {
        Launch(("sessionCount", 1), ("startPackEndTime", Ticks(60.5)));
        var screen = PlayScreen;
        Assert.True(screen.starterPackButton.activeSelf);
        // 60.5 minutes is 1 hour, 0 minutes and 30 seconds. The zero minutes part is left out, and
        // the seconds vary because time passes.
        Assert.Matches(@"^Ends in \n1<size=-20>hours </size>\d+<size=-20>seconds</size>$", screen.starterPackCountdownLabel.text);
        Messenger.Broadcast("Game Event", GameEvent.BoughtStarterPack);
        // Buying the pack hides the button at once.
        Assert.False(screen.starterPackButton.activeSelf);
    }

    [Fact]
    public void StarterPackNeedsWindowRoundsLockedAndNoMultiplier()
    {
        Launch();
        bool Open() => M.IsStarterPackAvailable();
        Assert.False(Open());
        Rounds(3);
        // The pack needs a few rounds. It is offered after three.
        Assert.True(Open());
        M.coinMultiplier = 1.5f;
        Assert.False(Open());
        M.coinMultiplier = 1f;
        M.starterPackBought = true;
        Assert.False(Open());
        M.starterPackBought = false;
        Save("startPackEndTime", Ticks(-1));
        M.LoadProgress(true);
        // A saved end time in the past closes the window. One an hour ahead opens it again.
        Assert.False(Open());
        Save("startPackEndTime", Ticks(60));
        M.LoadProgress(true);
        Assert.True(Open());
        G.UnlockCharacter("CHARACTER_FOX", true);
        // Unlocking CHARACTER_FOX takes the pack away.
        Assert.False(Open());
    }

    [Fact]
    public void FacebookLoginOfferShowsItsRewardOnEveryThirdRound()
    {
        Launch(("sessionCount", 1), ("game=highscore", 1000));
        PlayRound();
        Assert.False(Main.loginAlternative.gameObject.activeSelf);
        Example.PlayAgain();
        PlayRound();
        Example.PlayAgain();
        PlayRound();
        // The login offer shows on the third round, not on the first.
        Assert.True(Main.loginAlternative.gameObject.activeSelf);
        var login = (Menu_MainScreen_Alternative_LoginFacebook)Main.loginAlternative;
        Assert.Equal("Log in with Facebook and get 50<nobr> </nobr><sprite name=coin>", login.label.text);
        int coins = G.GetCoins();
        Example.Tap(login.OnClickLogin);
        Assert.True(FacebookManager.Instance.IsLoggedIn());
        Assert.Equal(coins + 50, G.GetCoins());
    }

    [Fact]
    public void FreeGiftEntryGivesItsCoinsOnce()
    {
        Launch();
        PlayRound();
        Assert.Contains("FREE_GIFT", Example.ShownEntries());
        int coins = G.GetCoins();
        Example.TapEntry("FREE_GIFT");
        // The free gift gives 10 coins, counts once, and leaves the end screen.
        Assert.Equal((coins + 10, 1), (G.GetCoins(), M.GetFreeGiftsRecieved()));
        Assert.DoesNotContain("FREE_GIFT", Example.ShownEntries());
    }

    [Fact]
    public void DailyGiftGivesTheStreakDaysCoinsOrItsCharacter()
    {
        Launch(("dailyRewardStartDate", Ticks(-1440 - 60)));
        Example.TapEntry("DAILY_GIFT");
        // A start 1 day and 1 hour ago makes this day two: the gift gives 30 coins and the next
        // one is due in more than 23 hours.
        Assert.Equal(30, G.GetCoins());
        Assert.True(M.GetNextDailyGift() > DateTime.Now.AddHours(23));
        Launch(("dailyRewardStartDate", Ticks(-4 * 1440 - 60)));
        Example.TapEntry("DAILY_GIFT");
        // Day five gives a character instead of coins and opens its share popup.
        Assert.True(G.GetCharacter("CHARACTER_OWL").isUnlocked);
        Assert.Equal("POPUP_SHARECHARACTER", Popup);
        Assert.Same(G.GetCharacter("CHARACTER_OWL"), G.GetSharedCharacter());
    }

    [Fact]
    public void FreeCoinsForAWatchedVideoAndNoneForOneLeftEarly()
    {
        Launch(("nextVideoToWatch", Ticks(-1)), ("coinMultiplier", 2f));
        HZIncentivizedAd.watchedToEnd = false;
        Example.TapEntry("FREE_COINS");
        Example.Run(0.1f);
        // A video left early gives nothing. A watched one gives 50 coins with the saved multiplier
        // of 2, and starts the cooldown.
        Assert.Equal(0, G.GetCoins());
        HZIncentivizedAd.watchedToEnd = true;
        Example.TapEntry("FREE_COINS");
        Example.Run(0.1f);
        Assert.Equal(50, G.GetCoins());
        Assert.Null(Entry("FREE_COINS"));
    }

    [Fact]
    public void TrialCharacterIsBoughtWithDiamondsAndSharedOrSendsToTheDiamondShop()
    {
        Launch(("game=diamonds", 15));
        M.TestingCharacter("CHARACTER_FOX");
        M.characterCost = 20;
        Example.TapEntry("BUY_CHARACTER");
        // Too few diamonds opens the diamond shop and charges nothing.
        Assert.Equal(("POPUP_BUYDIAMONDS", 15), (Popup, Diamonds));
        Assert.False(G.GetCharacter("CHARACTER_FOX").isUnlocked);
        M.characterCost = 10;
        Example.TapEntry("BUY_CHARACTER");
        // At a cost of 10, the 15 diamonds become 5, and the character is unlocked, selected and
        // shared.
        Assert.Equal(("POPUP_SHARECHARACTER", 5, "CHARACTER_FOX"), (Popup, Diamonds, Selected));
        Assert.True(G.GetCharacter("CHARACTER_FOX").isUnlocked);
    }

    [Fact]
    public void OtherEntriesAndButtonsOpenTheirScreensAndMarkWhatWasDone()
    {
        Launch();
        foreach (var (id, popup) in new[] { ("FOLLOW_US", "POPUP_FOLLOWUS"), ("INVITE_FRIENDS", "POPUP_INVITEFRIENDS"), ("STARTER_PACK", "POPUP_STARTERPACK"), ("COIN_DOUBLER", "POPUP_BUYCOINS") })
        {
            Example.TapEntry(id);
            Assert.Equal(popup, Popup);
        }
        Example.TapEntry("RATE_GAME");
        // Each tapped entry saves its done-flag as 1.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "hasFollowedUs", "hasInvitedFriends", "hasRatedGameVersion" }.Select(k => PlayerPrefs.GetInt("monetization=" + k)));
        Example.Tap(Main.OnClickAchievements);
        Assert.Equal("POPUP_ACHIEVEMENTS", Popup);
        Example.Tap(Main.OnClickShareGif);
        Assert.Equal("POPUP_SHAREGIF", Popup);
    }

    [Fact]
    public void EndScreenRemindsToBuyAnEggForTheFirstEmptySlot()
    {
        Launch(Egg(1, 2, -100, 2, 2, 2).Concat(Egg(0, 1, 0)).Append(("game=coins", 300)).Append(("freeGiftsRecieved", 1)).ToArray());
        UI.PushIn("MENU_MAINSCREEN");
        // The first end screen asks for push permission.
        Assert.Equal("POPUP_ASKFORPUSH", Popup);
        UI.GetActivePopup().popup.PopOut();
        // A return from a popup to the same round's end screen is not a round.
        Eggs.OnClickBuyEgg(Eggs.eggs[2].root);
        ((Popup_BuyEgg)UI.GetActivePopup().popup).OnClickClose();
        // This is the second end screen of the session, and it brings no popup.
        Rounds(1);
        UI.PushIn("MENU_MAINSCREEN");
        Assert.Null(Popup);
        Rounds(1);
        UI.PushIn("MENU_MAINSCREEN");
        // The third end screen reminds. It selects slot 1: slot 0 holds an egg bought at launch,
        // and slot 1's two eggs are both hatched.
        Assert.Equal("POPUP_BUYEGG", Popup);
        Assert.Same(M.GetEggs()[1], M.GetSelectedEgg());
    }
}
