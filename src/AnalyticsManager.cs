/*
 * Sends gameplay and purchase events to Flurry. Startup opens the session with the iOS and Android
 * keys, and each public method logs one event, with details as a string-to-string parameter
 * dictionary. Play sessions are logged as a timed event opened by PlayStarted and closed by
 * PlayEnded.
 */
using UnityEngine;
using KHD;
using BeldaRia;
using System.Collections.Generic;

public class AnalyticsManager : Manager
{
    public string iOSKey;
    public string androidKey;

    public static AnalyticsManager Instance { get; private set; }
    /// <summary>
    /// Only sets Instance; the Flurry session starts later in Startup.
    /// </summary>
    public override void Initialize()
    {
        Instance = this;
    }

    public override void Startup()
    {        
        base.Startup();
        FlurryAnalytics.Instance.StartSession(iOSKey, androidKey, true);        
    }

    /// <summary>
    /// Logs the egg type by its enum name, e.g. a value named Gold logs "Gold".
    /// </summary>
    public void BoughtEgg(MonetizationManager.EggType eggType)
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("EggType", eggType.ToString());
        FlurryAnalytics.Instance.LogEventWithParameters("Bought Egg", flurryParams);
    }

    public void AndroidPurchaseComplete(InAppManager.Product productPurchased)
    {
        // Logs one unit at the product's default price, always in "USD", tagged with the device
        // identifier.
        FlurryAnalyticsAndroid.LogPayment(productPurchased.universalId, productPurchased.androidId, 1, productPurchased.defaultPrice, "USD", SystemInfo.deviceUniqueIdentifier, null);
    }

    public void BoughtCharacter(string character, bool testCharacter)
    {
        string eventName = "Bought Character";
        // Test characters go to a separate event name so they stay out of the regular character
        // counts.
        if (testCharacter)
        {
            eventName = "Bought Test Character";
        }

        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Character", character);
        FlurryAnalytics.Instance.LogEventWithParameters(eventName, flurryParams);
    }

    public void BoughtSpecialOffer()
    {        
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        // Attaches the session count in which the special offer was bought.
        flurryParams.Add("SessionCount", MonetizationManager.Instance.sessionCount.ToString());
        FlurryAnalytics.Instance.LogEventWithParameters("Bought Special Offer", flurryParams);
    }

    /// <summary>
    /// Logs the character's id plus valueType, the caller's label for what paid for the info.
    /// </summary>
    public void BoughtSecretInfo(GameManager.Character character, string valueType)
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Character", character.id);
        flurryParams.Add("With", valueType);
        FlurryAnalytics.Instance.LogEventWithParameters("Bought Secret Info", flurryParams);
    }

    public void DoubledDailyGift()
    {
        FlurryAnalytics.Instance.LogEvent("Doubled Daily Gift");
    }

    public void WatchedFreeCoinsVideo()
    {
        FlurryAnalytics.Instance.LogEvent("Watched Free Coins Ad");
    }

    public void LoggedInWithFacebook()
    {
        FlurryAnalytics.Instance.LogEvent("Logged In With Facebook");
    }

    public void SkippedHatchTime(MonetizationManager.EggType eggType)
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("EggType", eggType.ToString());
        FlurryAnalytics.Instance.LogEventWithParameters("Skipped Hatch Time", flurryParams);
    }

    /// <summary>
    /// A cost of 0 is logged as a revive paid by an ad; any other cost is logged as a diamond
    /// revive with its cost.
    /// </summary>
    public void Revived(int diamondCost)
    {
        if (diamondCost == 0)
        {
            FlurryAnalytics.Instance.LogEvent("Revived With Ad");
        }
        else
        {
            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            flurryParams.Add("Diamond Cost", diamondCost.ToString());
            FlurryAnalytics.Instance.LogEventWithParameters("Revived", flurryParams);
        }
    }

    public void SharedCharacter(string character)
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Character", character);
        FlurryAnalytics.Instance.LogEventWithParameters("Shared Character", flurryParams);
    }
    public void SharedHighscore()
    {
        FlurryAnalytics.Instance.LogEvent("Shared Highscore");
    }
    public void SharedGif()
    {
        FlurryAnalytics.Instance.LogEvent("Shared Gif");
    }
    public void SharedMissionComplete()
    {
        FlurryAnalytics.Instance.LogEvent("Shared Mission Complete");
    }
    public void SharedBeatFriend()
    {
        FlurryAnalytics.Instance.LogEvent("Shared Beat Friend");
    }

    public void PlayStarted()
    {
        // Starts a timed event; PlayEnded must use the same "Play Session" name for Flurry to
        // close it.
        FlurryAnalytics.Instance.LogEvent("Play Session", true);
    }

    /// <summary>
    /// Ends the timed play session, attaching highscore and score as strings.
    /// </summary>
    public void PlayEnded(int highscore, int score)
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Highscore", highscore.ToString());
        flurryParams.Add("Score", score.ToString());
        FlurryAnalytics.Instance.EndTimedEvent("Play Session", flurryParams);
    }
}
