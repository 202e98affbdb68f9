using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End screen after a round: shows the entries and alternatives that the monetization manager
/// offers, does what a tapped entry offers, and starts the next round.
/// </summary>
public class Menu_MainScreen : Menu
{
    [System.Serializable]
    public class Entry
    {
        public string entryID;
        public GameObject root;
    }

    // One object per end-screen entry id, on while its entry is offered.
    public List<Entry> entries = new List<Entry>();
    public Menu_MainScreen_Alternative eggsAlternative;
    public Menu_MainScreen_Alternative testCharacterAlternative;
    public Menu_MainScreen_Alternative loginAlternative;
    // Passed to GetEndscreenEntries, both counted in slot heights.
    public int entryAmount = 3;
    public int maxEntryHeight = 3;

    int remindAskedAtPlayCount = -1;

    public override void Setup()
    {
        base.Setup();

        List<string> offered = MonetizationManager.Instance.GetEndscreenEntries(entryAmount, maxEntryHeight);
        foreach (Entry entry in entries)
        {
            entry.root.SetActive(offered.Contains(entry.entryID));
        }

        // COINS_LEFT_TO_COLLECT is the mystery box entry while coins are short; the eggs block
        // covers both.
        ShowAlternative(eggsAlternative, offered.Contains("BUY_MYSTERY_BOX") || offered.Contains("COINS_LEFT_TO_COLLECT"));
        ShowAlternative(testCharacterAlternative, offered.Contains("TEST_CHARACTER"));
        ShowAlternative(loginAlternative, offered.Contains("LOGIN_WITH_FACEBOOK"));

        // The reminder offers an egg for the first empty slot once the screen's popups are done.
        // It is asked once per round, not again on a return from a popup.
        int playCount = MonetizationManager.Instance.GetPlayCount();
        bool askedThisRound = playCount == remindAskedAtPlayCount;
        remindAskedAtPlayCount = playCount;
        if (!askedThisRound && MonetizationManager.Instance.ShouldRemindToBuyEgg())
        {
            MonetizationManager.Instance.SelectEgg(System.Array.Find(MonetizationManager.Instance.GetEggs(), egg => egg.eggType == MonetizationManager.EggType.empty));
            UIManager.Instance.PopIn("POPUP_BUYEGG", true);
        }
    }

    /// <summary>
    /// Does what the tapped entry offers; an entry that has given its reward turns off.
    /// </summary>
    public void OnClickEntry(GameObject entryRoot)
    {
        Entry entry = entries.Find(e => e.root == entryRoot);
        if (entry == null)
        {
            return;
        }

        MonetizationManager monetization = MonetizationManager.Instance;
        switch (entry.entryID)
        {
            case "FREE_GIFT":
                GameManager.Instance.ChangeCoins(monetization.freeGiftCoinRewards[Mathf.Min(monetization.GetFreeGiftsRecieved(), monetization.freeGiftCoinRewards.Count - 1)], true);
                monetization.FreeGiftRecieved();
                break;
            case "DAILY_GIFT":
                int day = monetization.GetDaysInRowReturned();
                MonetizationManager.DailyRewardCharacter reward = monetization.dailyRewardCharacters.Find(r => r.day == day);
                if (reward != null)
                {
                    GameManager.Instance.UnlockCharacter(reward.characterId, true);
                    UIManager.Instance.PopIn("POPUP_SHARECHARACTER", false);
                }
                else
                {
                    GameManager.Instance.ChangeCoins(monetization.dailyGiftCoins[Mathf.Min(day - 1, monetization.dailyGiftCoins.Count - 1)], true);
                }
                monetization.DailyGiftRecieved();
                break;
            case "FREE_COINS":
                AdManager.Instance.ShowRewardedVideo(result =>
                {
                    if (result == AdManager.AdResult.success)
                    {
                        GameManager.Instance.ChangeCoins(Mathf.RoundToInt(monetization.videoReward * monetization.coinMultiplier), true);
                        monetization.VideoWatched();
                        entryRoot.SetActive(false);
                    }
                });
                return;
            case "BUY_CHARACTER":
                if (!GameManager.Instance.ChangeDiamonds(-monetization.characterCost, true))
                {
                    UIManager.Instance.PopIn("POPUP_BUYDIAMONDS", false);
                    return;
                }
                monetization.BuyTestCharacter();
                UIManager.Instance.PopIn("POPUP_SHARECHARACTER", false);
                break;
            case "RATE_GAME":
                monetization.RatedGame();
                break;
            case "FOLLOW_US":
                monetization.FollowedUs();
                UIManager.Instance.PopIn("POPUP_FOLLOWUS", false);
                break;
            case "INVITE_FRIENDS":
                monetization.InvitedFriends();
                UIManager.Instance.PopIn("POPUP_INVITEFRIENDS", false);
                break;
            case "STARTER_PACK":
                UIManager.Instance.PopIn("POPUP_STARTERPACK", false);
                return;
            case "COIN_DOUBLER":
                UIManager.Instance.PopIn("POPUP_BUYCOINS", false);
                return;
            default:
                return;
        }
        entryRoot.SetActive(false);
    }

    public void OnClickAchievements()
    {
        UIManager.Instance.PopIn("POPUP_ACHIEVEMENTS", false);
    }

    public void OnClickShareGif()
    {
        UIManager.Instance.PopIn("POPUP_SHAREGIF", false);
    }

    void ShowAlternative(Menu_MainScreen_Alternative alternative, bool show)
    {
        alternative.gameObject.SetActive(show);
        if (show)
        {
            alternative.Setup();
        }
    }

    /// <summary>
    /// Starts a trial round with a locked character; the monetization manager puts the previous
    /// character back when the trial ends.
    /// </summary>
    public void TestCharacter(string id)
    {
        MonetizationManager.Instance.TestingCharacter(id);
        GameManager.Instance.SelectCharacter(id, false);
        OnClickPlayAgain();
    }

    public void OnClickPlayAgain()
    {
        PushOut();
        GameplayManager.Instance.SetState(GameplayState.restart);
    }
}
