/*
 * Tracks the player's economy and reward state: persisted counters, free and daily gift timers,
 * three egg slots with hatch timers, a cannon range that grows with high scores, and a
 * time-limited character trial. Initialize must run first, because it publishes Instance and
 * creates the slots and the cannon before LoadProgress fills them from CloudManager. Each
 * persisted property setter passes its value through CloudManager.Instance.Save under a
 * "monetization=" key and keeps the value that call returns. After every play, SessionEnded
 * updates counts, shows score popups, advances the cannon and the trial, and rerolls the random
 * values that EntryRequirementsMet reads when GetEndscreenEntries picks end-screen entries. The
 * egg buy, skip and hatch methods change slot counters, and SaveEggData then stores them and works
 * out the slot's state again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

public class MonetizationManager : Manager
{
    // Public
    public enum TutorialState { disabled, buyFirstEgg, hatchFirstEgg, getFreeGift, buySecondEgg };
    public List<DailyRewardCharacter> dailyRewardCharacters;
    public int facebookLoginReward = 50;
    public int videoReward = 25;
    public float timeBetweenVideos = 3.0f;
    /// <summary>
    /// Minutes of wait added per free gift already received, and the cap on that wait;
    /// GetMinutesToNextGift combines them.
    /// </summary>
    public int timeBetweenFreeGifts = 30;
    public int timeBetweenFreeGiftsMax = 360;
    public int characterCost = 10;
    public int specialCharacterCost = 20;
    public int coinMultiplierCharacterCost = 30;
    public int tipCostCoins = 1000;
    public int tipCostDiamonds = 3;
    public int goalGiftRequirement = 250;
    public int goalGiftRequirementMax = 2000;
    public int goalGiftCoins = 200;
    public int goalGiftCoinsMax = 300;
    public int regularEggCost = 250;
    public int goldenEggCost = 5;
    /// <summary>
    /// Hatch waits in minutes, added to the purchase time in GetTimeToHatch and used as the limit
    /// when SaveEggData and LoadProgress restart a timer.
    /// </summary>
    public int regularEggWaitTime = 60;
    public int goldenEggWaitTime = 15;
    public int eggVideoSkipTime = 15;
    public int eggDiamondSkipTime = 30;
    public int diamondSkipCost = 1;
    public List<EndscreenEntry> endscreenEntries;
    public List<int> dailyGiftCoins;
    public List<int> freeGiftCoinRewards;
    public int coinResurectCost = 50;
    public int cannonCoinCost = 50;
    /// <summary>
    /// The cannon range grows by cannonRangeIncrease once cannonTargetReachToIncrement scores have
    /// reached the next threshold; see CheckCannon.
    /// </summary>
    public int cannonRangeIncrease = 25;
    public int cannonTargetReachToIncrement = 5;
    public static MonetizationManager Instance { get; private set; }
    /// <summary>
    /// Worked out again on every read from lifetime egg counters, gifts received, this session's
    /// plays and coins. The checks run in order and the first match wins. For example, with 1 egg
    /// bought, 1 hatched, no free gift yet and playCount 2, the result is getFreeGift. buySecondEgg
    /// also needs enough coins for a regular egg; otherwise the result is disabled.
    /// </summary>
    public TutorialState tutorialState
    {
        get
        {
            bool hasHadFreeGift = freeGiftsRecieved > 0;
            int eggsHatched = GetEggsHatched();
            int eggsPuchased = GetEggsPurchased();

            if (eggsPuchased == 0)
            {
                return TutorialState.buyFirstEgg;
            }
            if (eggsHatched == 0)
            {
                return TutorialState.hatchFirstEgg;
            }
            if (!hasHadFreeGift && playCount >= 2 )
            {
                return TutorialState.getFreeGift;
            }
            if ((eggsPuchased < 2) && playCount >= 2 && GameManager.Instance.GetCoins() >= regularEggCost)
            {
                return TutorialState.buySecondEgg;
            }
            return TutorialState.disabled;
        }
    }
    /// <summary>
    /// Each persisted property below stores whatever CloudManager.Instance.Save returns for its
    /// key, so every assignment is written through at once.
    /// </summary>
    public float coinMultiplier
    {
        get{ return m_coinMultiplier; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=coinMultiplier", true);
            m_coinMultiplier = value;
        }
    }
    public float latestGameVersionPlayed
    {
        get{ return m_latestGameVersionPlayed; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=latestGameVersionPlayed", true);
            m_latestGameVersionPlayed = value;
        }
    }
    public int sessionCount
    {
        get{ return m_sessionCount; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=sessionCount", true);
            m_sessionCount = value;
        }
    }
    public int totalCollectedScore
    {
        get{ return m_TotalCollectedScore; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=totalCollectedScore", true);
            m_TotalCollectedScore = value;
        }
    }
    /// <summary>
    /// Each assignment also moves the previous value into lastCollectedScore, whose setter saves it
    /// as well, so one write here persists two keys.
    /// </summary>
    public int collectedScore
    {
        get{ return m_collectedScore; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=collectedScore", true);
            lastCollectedScore = m_collectedScore;
            m_collectedScore = value;
        }
    }
    public int lastCollectedScore
    {
        get{ return m_lastCollectedScore; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=lastCollectedScore", true);
            m_lastCollectedScore = value;
        }
    }
    public int goalStep
    {
        get{ return m_goalStep; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=goalStep", true);
            m_goalStep = value;
        }
    }
    public DateTime dailyRewardStartDate
    {
        get{ return m_dailyRewardStartDate; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=dailyRewardStartDate", true);
            m_dailyRewardStartDate = value;
        }
    }
    public int freeGiftsRecieved
    {
        get{ return m_freeGiftsRecieved; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=freeGiftsRecieved", true);
            m_freeGiftsRecieved = value;
        }
    }
    public bool starterPackBought
    {
        get{ return m_starterPackBought; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=starterPackBought", true);
            m_starterPackBought = value;
        }
    }
    public bool payingUser
    {
        get{ return m_payingUser; }
        set
        {
            value = CloudManager.Instance.Save(value, "monetization=payingUser", true);
            m_payingUser = value;
        }
    }
    /// <summary>
    /// Not persisted; only LoadProgress sets it, on a first load, by comparing the stored version
    /// with the running one.
    /// </summary>
    public bool gameWasUpdated
    {
        get{ return m_gameWasUpdated; }
        set{ m_gameWasUpdated = value; }
    }

    // Private
    private TutorialState m_tutorialState;
    private float m_coinMultiplier = 1.0f;
    private float m_latestGameVersionPlayed;
    private int m_sessionCount;
    private int m_TotalCollectedScore;
    private int m_collectedScore;
    private int m_lastCollectedScore;
    private int m_goalStep;
    private DateTime m_dailyRewardStartDate;
    private int m_freeGiftsRecieved;
    private bool m_starterPackBought;
    private bool m_payingUser;
    private bool m_gameWasUpdated;
    private List<EndscreenEntry> currentEndscreenEntries;
    /// <summary>
    /// Fixed at three slots; the egg keys are built from the slot index, so the order of this array
    /// decides which stored data each slot gets.
    /// </summary>
    private EggSlot[] eggSlots = new EggSlot[3];
    private EggSlot selectedEgg;
    /// <summary>
    /// Counts plays in this app session only; it is reset to 0 on a first load and never saved.
    /// </summary>
    private int playCount;
    /// <summary>
    /// Coins minus the regular egg cost. A negative value is the shortfall, for example -40 when
    /// 210 coins are held and an egg costs 250.
    /// </summary>
    private int coinsLeftToEgg;
    private Cannon cannon;
    private DateTime nextFreeGift;
    private DateTime nextDailyGift;
    private DateTime nextVideoToWatch;
    private DateTime startPackEndTime;
    /// <summary>
    /// Rolls in the range 0 to 1, taken again at the end of each play and read by
    /// EntryRequirementsMet; until the first SessionEnded they are 0.
    /// </summary>
    private float coinDoublerRandom;
    private float starterPackRandom;
    private float testCharacterRandom;
    private bool isTestingCharacter;
    /// <summary>
    /// Counts trial plays; 0 means no trial has run since launch, which EntryRequirementsMet
    /// requires before it offers one.
    /// </summary>
    private int testCharacterPlayCount;
    private string testCharacterId;
    private string preTestCharacterId;
    public int specialOfferSessionCount = 3;

    private bool hasFollowedUs;
    private bool hasRatedGameVersion;
    private bool hasInvitedFriends;
    private bool hasLoggedInToFacebook;
    private bool hasOfferedSpecialThisSession;
    /// <summary>
    /// Counts calls to ShouldRemindToBuyEgg in which the player could have bought an egg; buying
    /// one resets it.
    /// </summary>
    private int playsWithoutBuyingEgg;
    private bool hasRemindedThisSession;

    /// <summary>
    /// A character tied to a day of the daily streak, matched against GetDaysInRowReturned() + 1 in
    /// IsNextDailyGiftSpecial.
    /// </summary>
    [Serializable]
    public class DailyRewardCharacter{
        public string characterId;
        public int day;
    }

    /// <summary>
    /// slotSize is the height the entry takes on the end screen, priority orders selection with
    /// higher values first, and at most one interactable entry is shown per list.
    /// </summary>
    [Serializable]
    public class EndscreenEntry{
        public string entryID;
        [Range(1, 3)]
        public int slotSize;
        [Range(1, 10)]
        public int priority;
        public bool interactable;
    }

    public enum EggType { 
        empty,
        regular,
        golden
    }

    /// <summary>
    /// eggTypeBought and eggTypeUsed are running sums of EggType values, and their difference is
    /// the egg now in the slot. For example, after buying and hatching a regular egg (1, 1), buying
    /// a golden one gives 3 against 1, a difference of 2, which is golden. eggsBought equal to
    /// eggsHatched means the slot is empty; skipMinutesEarned minus skipMinutesUsed is the skip
    /// applied to the current egg, and purchaseTime holds DateTime ticks.
    /// </summary>
    [Serializable]
    public class EggSlot 
    {
        public EggType eggType;
        public int eggTypeBought;
        public int eggTypeUsed;
        public long purchaseTime;
        public int eggsBought;
        public int eggsHatched;
        public int skipMinutesEarned;
        public int skipMinutesUsed;
        public bool justPurchased;
    }

    /// <summary>
    /// increasesEarned counts scores that reached the next threshold; increasesUsed records that
    /// count at the last time the range grew.
    /// </summary>
    public class Cannon{
        public int cannonRange;
        public int increasesEarned;
        public int increasesUsed;
        public bool hasUsedCannon;
        public bool justIncreasedRange;
    }
        
    /// <summary>
    /// The slots and the cannon must exist before LoadProgress writes the stored values into them.
    /// </summary>
    public override void Initialize(){
        Instance = this;
        for (int i = 0; i < eggSlots.Length; i++) 
        {
            eggSlots[i] = new EggSlot();
        }
        cannon = new Cannon();
        LoadProgress(false);
    }

    /// <summary>
    /// playCount is raised first so the popup, test and offer checks below see this play. The score
    /// popup needs a beaten score, and either a session after the first or more than two plays in
    /// this one, and no completed mission. For example, session 1 on play 3 qualifies.
    /// </summary>
    public void SessionEnded(int sessionScore, bool beatOwnScore, bool beatFriendsScore, bool missionCompleted){
        playCount++;
        collectedScore += sessionScore;
        bool doPopupForScore = (beatOwnScore || beatFriendsScore) && (sessionCount > 1 || playCount > 2) && !missionCompleted;
        if (doPopupForScore)
        {
            if (beatFriendsScore)
            {
                if (FacebookManager.Instance.beatenFriends.Count > 1)
                {
                    UIManager.Instance.PopIn("POPUP_FRIENDSBEATEN", true);
                }
                else
                {
                    UIManager.Instance.PopIn("POPUP_FRIENDBEATEN", true);
                }
            }
            else
            {
                UIManager.Instance.PopIn("POPUP_NEWHIGHSCORE", true);
            }
        }
        // The random rolls are taken after the popup choice, so the end screen for this play uses
        // fresh values.
        CheckCannon(sessionScore);
        starterPackRandom = UnityEngine.Random.Range(0.0f, 1.0f);
        coinDoublerRandom = UnityEngine.Random.Range(0.0f, 1.0f);
        testCharacterRandom = UnityEngine.Random.Range(0.0f, 1.0f);
        // A trial ends once another character is selected. Otherwise the count goes 0, 1, 2 over
        // the first plays; on the next play a still locked character is swapped back to the one
        // selected before the trial and the count becomes 3, and the play after that ends the
        // trial.
        if (isTestingCharacter)
        {
            if (testCharacterId != GameManager.Instance.GetSelectedCharacter(false).id)
            {
                isTestingCharacter = false;
            }
            else if (testCharacterPlayCount < 2)
            {
                testCharacterPlayCount++;
            }
            else if(testCharacterPlayCount < 3 && !GameManager.Instance.GetCharacter(testCharacterId).isUnlocked)
            {
                GameManager.Instance.SelectCharacter(preTestCharacterId, false);
                testCharacterPlayCount++;
            }
            else
            {
                isTestingCharacter = false;
            }
        } 
        else if (sessionCount % specialOfferSessionCount == 0 && !hasOfferedSpecialThisSession && !doPopupForScore && (GameManager.Instance.GetCharacterCount(false) - GameManager.Instance.GetCharactersUnlockedCount()) >= 3 )
        {
            UIManager.Instance.PopIn("POPUP_SPECIALOFFER", true);
            hasOfferedSpecialThisSession = true;
        }
    }

    public List<string> GetEndscreenEntries(int amount, int maxHeight)
    {
        coinsLeftToEgg = GameManager.Instance.GetCoins() - regularEggCost;
        List<EndscreenEntry> availableEntries = new List<EndscreenEntry>();
        for (int i = 0; i < endscreenEntries.Count; i++)
        {
            EndscreenEntry endscreenEntry = EntryRequirementsMet(endscreenEntries[i].entryID);
            if (endscreenEntry != null)
            {
                availableEntries.Add(endscreenEntry);
            }
        }
        currentEndscreenEntries = availableEntries.OrderBy(entry => entry.priority).ToList();
        List <string> entriesDelivered = new List<string>();
        int height = 0;
        bool hasDeliveredInteractable = false;
        // An entry is taken if it still fits in maxHeight and is not a second interactable one.
        // The walk stops once the summed height reaches amount, so amount counts height, not
        // entries. For example, with maxHeight 4 and amount 3, entries of priority 9 (size 2,
        // interactable), 7 (size 2, interactable) and 5 (size 1) give 9, then skip 7, then 5, for
        // a height of 3.
        for (int i = currentEndscreenEntries.Count - 1; i >= 0; i--)
        {
            if (height + currentEndscreenEntries[i].slotSize <= maxHeight)
            {
                bool entryInteractable = currentEndscreenEntries[i].interactable;
                if ((entryInteractable  && !hasDeliveredInteractable) || !entryInteractable)
                {
                    if (entryInteractable)
                    {
                        hasDeliveredInteractable = true;
                    }
                    entriesDelivered.Add(currentEndscreenEntries[i].entryID);
                    height += currentEndscreenEntries[i].slotSize;
                }
            }
            if (height >= amount)
            {
                return(entriesDelivered);
            }
        }
        return(entriesDelivered);
    }

    /// <summary>
    /// Because SessionEnded raises playCount before the end screen is built, plays 3, 6, 9 count as
    /// multiples of 3; play 6 is not a multiple of 4.
    /// </summary>
    private bool IsPlayCountMultipleOf(int plays)
    {
        return playCount % plays == 0;
    }

    /// <summary>
    /// Turns a requested entry ID into the entry that should be shown. It returns the configured
    /// entry whose ID equals the final ID, or null when the entry is hidden, when the ID is not one
    /// of those handled here, or when no configured entry has the final ID.
    /// </summary>
    public EndscreenEntry EntryRequirementsMet(string entryId)
    {
        DateTime now = DateTime.Now;
        // When no characters are left to unlock, this branch is skipped and the ID falls through
        // to the final else, which returns null.
        if (entryId == "BUY_MYSTERY_BOX" && GameManager.Instance.AnyCharactersLeftToUnlock(false))
        {
            if (coinsLeftToEgg >= 0)
            {
                entryId = "BUY_MYSTERY_BOX";
            }
            else
            {
                entryId = "COINS_LEFT_TO_COLLECT";
            }
        }
        else if (entryId == "FREE_COINS")
        {
            bool videoAvailable = AdManager.Instance.IsRewardedVideoAvailable();
            bool videoReady = (nextVideoToWatch <= now);
            if (videoAvailable)
            {
                if (videoReady)
                {
                    entryId = "FREE_COINS";
                }
                else if (coinsLeftToEgg >= -videoReward*coinMultiplier && coinsLeftToEgg < 0)
                {
                    entryId = "FREE_COINS";
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "RATE_GAME")
        {
            if (!hasRatedGameVersion && IsPlayCountMultipleOf(3) && sessionCount > 1)
            {
                entryId = "RATE_GAME";
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "FREE_GIFT")
        {
            // This entry is never hidden: it shows either the gift or a countdown to it.
            if (nextFreeGift <= now)
            {
                entryId = "FREE_GIFT";
            }
            else if (nextFreeGift > now)
            {
                entryId = "COUNTDOWN_FREE_GIFT";
            }
        }
        else if (entryId == "DAILY_GIFT")
        {
            // IsDailyGiftAvailable can reset the streak start date, which is persisted, so even
            // building the end screen can change that state.
            if (IsDailyGiftAvailable())
            {
                entryId = "DAILY_GIFT";                
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "DAILY_MISSION"){
            if (MissionManager.Instance.HasActiveMission())
            {
                entryId = "DAILY_MISSION";                
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "LOGIN_WITH_FACEBOOK")
        {
            if (!hasLoggedInToFacebook && IsPlayCountMultipleOf(3) && sessionCount > 1 )
            {
                entryId = "LOGIN_WITH_FACEBOOK";
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "FOLLOW_US")
        {
            if (!hasFollowedUs && sessionCount > 1 && IsPlayCountMultipleOf(4) && sessionCount > 1)
            {
                entryId = "FOLLOW_US";
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "INVITE_FRIENDS")
        {
            if (sessionCount >= 3 && !hasInvitedFriends && IsPlayCountMultipleOf(3) && sessionCount > 1 && GameManager.Instance.IsAnyInviteServiceAvailable())
            {
                entryId = "INVITE_FRIENDS";
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "STARTER_PACK")
        {
            // Besides availability, the starter pack needs a roll above 0.75, which happens about
            // a quarter of the time.
            if (IsStarterPackAvailable() && starterPackRandom > 0.75f)
            {
                entryId = "STARTER_PACK";
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "COIN_DOUBLER")
        {
            if (coinMultiplier < 2 && coinDoublerRandom > 0.75f)
            {
                entryId = "COIN_DOUBLER";
            }
            else
            {
                return null;
            }
        }
        else if (entryId == "TEST_CHARACTER")
        {
            // A new trial needs a roll under 0.1, a third session or later, and no trial since
            // launch. During a trial whose character is still locked, the entry becomes the
            // purchase offer.
            if (!isTestingCharacter && GameManager.Instance.AnyCharactersLeftToUnlock(false) && testCharacterPlayCount == 0 && sessionCount > 2 && testCharacterRandom < 0.1f)
            {
                entryId = "TEST_CHARACTER";
            }
            else if (isTestingCharacter && !GameManager.Instance.GetCharacter(testCharacterId).isUnlocked)
            {
                entryId = "BUY_CHARACTER";
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }

        // The first configured entry with the final ID wins.
        for (int i = 0; i < endscreenEntries.Count; i++)
        {
            if (endscreenEntries[i].entryID == entryId)
            {
                return endscreenEntries[i];
            }
        }
        return null;
    }

    public int GetPlayCount(){
        return(playCount);
    }

    public bool HasLoggedInToFacebook(){
        return(hasLoggedInToFacebook);
    }

    public int GetCoinsLeftToPrize(){
        return (coinsLeftToEgg);
    }

    public string GetTestCharacterId()
    {
        return (testCharacterId);
    }

    public TimeSpan GetTimeToNextGift()
    {
        return nextFreeGift - DateTime.Now;
    }

    /// <summary>
    /// Whole days since the streak started, plus one, and never below 1. For example, a start 2
    /// days and 5 hours ago gives 3, and a start date in the future gives 1.
    /// </summary>
    public int GetDaysInRowReturned()
    {
        int daysInRow = (DateTime.Now - dailyRewardStartDate).Days + 1;
        if (daysInRow < 1)
        {
            daysInRow = 1;
        }
        return(daysInRow);
    }

    /// <summary>
    /// No daily gift is given before the first free gift. Only the day of the year is compared, so
    /// the year plays no part.
    /// </summary>
    public bool IsDailyGiftAvailable()
    {
        if (freeGiftsRecieved == 0)
        {
            return false;
        }
        DateTime now = DateTime.Now;
        bool isToday = now.DayOfYear == nextDailyGift.DayOfYear;
        bool isAfter = now > nextDailyGift && !isToday;
		// During the first two plays of the first session, a gift due today is held back; a missed
		// day is still granted.
		bool isTutorial = playCount < 2 && sessionCount == 1;
        if (isToday && !isTutorial)
        {
            return true;
        }
        else if (isAfter)
        {
            dailyRewardStartDate = now;
            nextDailyGift = now;
            return true;
        }
        else
        {
            return false;
        }
    }

    public DateTime GetNextFreeGift(){
        return(nextFreeGift);
    }

    public DateTime GetNextDailyGift()
    {
        return(nextDailyGift);
    }

    public DateTime GetStarterPackEndTime(){
        return(startPackEndTime);
    }

    /// <summary>
    /// The offer window runs until startPackEndTime, which defaults to one day after the first
    /// load. It also needs more than two plays this session or a later session, at least three
    /// locked characters, and no multiplier bought above 1.
    /// </summary>
    public bool IsStarterPackAvailable(){
        bool endTimeIsPositive = startPackEndTime > DateTime.Now && !starterPackBought;
        bool minimumSessionsPlayed = GetPlayCount() > 2 || sessionCount > 1;
        return (endTimeIsPositive && minimumSessionsPlayed && GameManager.Instance.CharactersLeftToUnlock(false) >= 3 && coinMultiplier <= 1);
    }

    /// <summary>
    /// True when tomorrow's streak day matches any configured character's day. For example, on
    /// streak day 6 a character set for day 7 makes this true.
    /// </summary>
    public bool IsNextDailyGiftSpecial()
    {
        for (int i = 0; i < dailyRewardCharacters.Count; i++)
        {
            if (GetDaysInRowReturned() + 1 == dailyRewardCharacters[i].day)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The next gift is due 24 hours later. IsDailyGiftAvailable then accepts any time on that
    /// calendar day, and notifications are rescheduled after the timer changes.
    /// </summary>
    public void DailyGiftRecieved()
    {
        nextDailyGift = DateTime.Now.AddDays(1);
        nextDailyGift = CloudManager.Instance.Save(nextDailyGift, "monetization=nextDailyGift", true);
        PushManager.Instance.SetupPushNotes();
    }

    /// <summary>
    /// The count is raised before the wait is worked out, so the wait grows with each gift: 30
    /// minutes after the first, 60 after the second, and 360 from the twelfth on with the default
    /// values.
    /// </summary>
    public void FreeGiftRecieved()
    {
        freeGiftsRecieved ++;
        nextFreeGift = DateTime.Now.AddMinutes(GetMinutesToNextGift());
        nextFreeGift = CloudManager.Instance.Save(nextFreeGift, "monetization=nextFreeGift", true);
        PushManager.Instance.SetupPushNotes();
    }

    /// <summary>
    /// The flag is cleared on every call so it marks only the play that grew the range. With range
    /// 0 and an increase of 25, each score of at least 25 counts; after five such scores the range
    /// becomes 25 and the threshold rises to 50.
    /// </summary>
    public void CheckCannon(int scoreReached){
        cannon.justIncreasedRange = false;
        if (scoreReached >= cannon.cannonRange + cannonRangeIncrease){
            cannon.increasesEarned ++;
            if (cannon.increasesEarned - cannon.increasesUsed >= cannonTargetReachToIncrement)
            {
                cannon.cannonRange += cannonRangeIncrease;
                cannon.increasesUsed = cannon.increasesEarned;
                cannon.justIncreasedRange = true;
                cannon.cannonRange = CloudManager.Instance.Save(cannon.cannonRange, "monetization=cannonRange", true);
                cannon.increasesUsed = CloudManager.Instance.Save(cannon.increasesUsed, "monetization=increasesUsed", true);
            }
            cannon.increasesEarned = CloudManager.Instance.Save(cannon.increasesEarned, "monetization=increasesEarned", true);
        }
    }

    public void UsedCannon(){
        cannon.hasUsedCannon = CloudManager.Instance.Save(true, "monetization=hasUsedCannon", true);
    }

    public Cannon GetCannon(){
        return(cannon);
    }

    public int GetFreeGiftsRecieved(){
        return(freeGiftsRecieved);
    }

    /// <summary>
    /// For example, 30 × 5 gifts gives 150 minutes, while 30 × 20 gives 600, which is clamped to
    /// 360.
    /// </summary>
    public int GetMinutesToNextGift()
    {
        return Mathf.Clamp(timeBetweenFreeGifts * freeGiftsRecieved, 0, timeBetweenFreeGiftsMax);
    }

    public void SelectEgg(EggSlot egg){
        selectedEgg = egg;
    }

    public EggSlot GetSelectedEgg(){
        return (selectedEgg);
    }

    /// <summary>
    /// Remaining time is the purchase time plus the wait, minus the skip minutes not yet used,
    /// minus now, and it never goes below zero. An empty slot has a wait of 0. For example, a
    /// regular egg with 15 skip minutes bought 20 minutes ago has 60 - 15 - 20 = 25 minutes left.
    /// </summary>
    public TimeSpan GetTimeToHatch(EggSlot egg){
        int skipTime = egg.skipMinutesEarned - egg.skipMinutesUsed;
        int hatchTime = 0;
        if (egg.eggType == EggType.regular)
        {
            hatchTime = regularEggWaitTime;
        }
        else if (egg.eggType == EggType.golden)
        {
            hatchTime = goldenEggWaitTime;
        }
        TimeSpan span = new DateTime(egg.purchaseTime).AddMinutes(hatchTime - skipTime) - DateTime.Now;
        if (span.TotalSeconds <= 0)
        {
            return(TimeSpan.Zero);
        }
        return(span);
    }

    /// <summary>
    /// Setting each used counter equal to its earned counter brings the differences to zero, which
    /// SaveEggData reads as an empty slot. The egg counters are saved before notifications are
    /// rescheduled and before the write to disk.
    /// </summary>
    public void HatchEgg(EggSlot egg){
        egg.eggType = EggType.empty;
        egg.eggTypeUsed = egg.eggTypeBought;
        egg.skipMinutesUsed = egg.skipMinutesEarned;
        egg.eggsHatched = egg.eggsBought;
        SaveEggData(egg);
        PushManager.Instance.SetupPushNotes();
        CloudManager.Instance.SaveToDisk();
    }

    public int GetEggsActive(bool onlyGoldEggs)
    {
        int eggsActive = 0;
        for (int i = 0; i < eggSlots.Length; i++)
        {
            if (onlyGoldEggs)
            {
                if (eggSlots[i].eggType == EggType.golden)
                {
                    eggsActive++;
                }
            }
            else if (!onlyGoldEggs)
            {
                if (eggSlots[i].eggType == EggType.golden || eggSlots[i].eggType == EggType.regular)
                {
                    eggsActive++;
                }
            }
        }
        return (eggsActive);
    }

    /// <summary>
    /// Lifetime totals summed over all slots; tutorialState depends on them.
    /// </summary>
    public int GetEggsPurchased(){
        int purchased = 0;
        for (int i = 0; i < eggSlots.Length; i++)
        {
            purchased += eggSlots[i].eggsBought;
        }
            return (purchased);
    }

    public int GetEggsHatched(){
        int hatched = 0;
        for (int i = 0; i < eggSlots.Length; i++)
        {
            hatched += eggSlots[i].eggsHatched;
        }
        return (hatched);
    }

    /// <summary>
    /// Each call in which the player can afford a regular egg, the tutorial is over, a slot is free
    /// and a locked character is not already covered by a golden egg raises the counter. The
    /// reminder fires on the third such call, at most once per session, so this should run once per
    /// play.
    /// </summary>
    public bool ShouldRemindToBuyEgg(){
        if (hasRemindedThisSession)
        {
            return false;
        }
        bool hasCharactersLeftToUnlock = GameManager.Instance.CharactersLeftToUnlock(false) - GetEggsActive(true) > 0;
        bool canAfford = GameManager.Instance.GetCoins() >= regularEggCost;
        bool tutorialIsOver = tutorialState == MonetizationManager.TutorialState.disabled;
        bool hasSlotForEgg = GetEggsActive(false) < 3;
        if (canAfford && tutorialIsOver && hasCharactersLeftToUnlock && hasSlotForEgg )
        {
            playsWithoutBuyingEgg ++;
        }
        bool shouldRemind = hasCharactersLeftToUnlock && canAfford && tutorialIsOver && hasSlotForEgg && playsWithoutBuyingEgg >= 3;
        if (shouldRemind )
        {
            hasRemindedThisSession = true;
        }
        return (shouldRemind);
    }

    public void ResetEggReminder(){
        playsWithoutBuyingEgg = 0;
    }

    /// <summary>
    /// With findEmptySlot set, the first empty slot is chosen; if none is empty, the previously
    /// selected slot is used. The skip and hatch counters are matched to their totals before
    /// eggsBought is raised, so the new egg starts with no skip and a bought-hatched difference of
    /// 1. Adding the type's value to eggTypeBought makes the bought-used difference equal to this
    /// egg's type.
    /// </summary>
    public void BuySelectedEgg(EggType boughtType, bool findEmptySlot)
    {
        if (findEmptySlot)
        {
            for (int i = 0; i < eggSlots.Length; i++) 
            {
                if (eggSlots [i].eggType == EggType.empty) 
                {
                    selectedEgg = eggSlots [i];
                    break;
                }
            }
        }
        selectedEgg.eggType = boughtType;
        selectedEgg.eggTypeBought += (int)boughtType;
        selectedEgg.skipMinutesUsed = selectedEgg.skipMinutesEarned;
        selectedEgg.eggsHatched = selectedEgg.eggsBought;
        selectedEgg.eggsBought ++;
        selectedEgg.justPurchased = true;
        selectedEgg.purchaseTime = DateTime.Now.Ticks;
        SaveEggData(selectedEgg);
        PushManager.Instance.SetupPushNotes();
        AnalyticsManager.Instance.BoughtEgg(boughtType);
        ResetEggReminder();
        CloudManager.Instance.SaveToDisk();
    }

    /// <summary>
    /// Only the earned counter grows; GetTimeToHatch subtracts the unused difference from the wait.
    /// </summary>
    public void SkippedWaitTime(EggSlot egg, int skipTime){
        egg.skipMinutesEarned += skipTime;
        SaveEggData(egg);
        PushManager.Instance.SetupPushNotes();
        AnalyticsManager.Instance.SkippedHatchTime(egg.eggType);
        CloudManager.Instance.SaveToDisk();
    }

    /// <summary>
    /// The slot index is found by reference and used to build the key names. Each field keeps the
    /// value Save returns. The egg type is then worked out again from the counters, so the type a
    /// caller set is replaced by this result.
    /// </summary>
    public void SaveEggData(EggSlot egg)
    {
        int slotIndex = 0;
        for (int i = 0; i < eggSlots.Length; i++)
        {
            if(egg == eggSlots[i])
            {
                slotIndex = i;
                break;
            }
        }
        egg.purchaseTime = CloudManager.Instance.Save(egg.purchaseTime, "monetization=egg"+slotIndex+"purchaseTime", true);
        egg.eggsBought = CloudManager.Instance.Save(egg.eggsBought, "monetization=egg"+slotIndex+"eggsBought", true);
        egg.eggsHatched = CloudManager.Instance.Save(egg.eggsHatched, "monetization=egg"+slotIndex+"eggsHatched", true);
        egg.skipMinutesEarned = CloudManager.Instance.Save(egg.skipMinutesEarned, "monetization=egg"+slotIndex+"skipMinutesEarned", true);
        egg.skipMinutesUsed = CloudManager.Instance.Save(egg.skipMinutesUsed, "monetization=egg"+slotIndex+"skipMinutesUsed", true);
        egg.eggTypeUsed = CloudManager.Instance.Save(egg.eggTypeUsed, "monetization=egg"+slotIndex+"eggTypeUsed", true);
        egg.eggTypeBought = CloudManager.Instance.Save(egg.eggTypeBought, "monetization=egg"+slotIndex+"eggTypeBought", true);
        egg.eggType = (EggType)(egg.eggTypeBought - egg.eggTypeUsed);
        if (egg.eggsBought == egg.eggsHatched)
        {
            egg.eggType = EggType.empty;
        }
        // A remaining time longer than the full wait means the purchase time lies in the future,
        // beyond any skip, for example after the device clock moved back. The timer then restarts
        // from now.
        if (egg.eggType == EggType.regular){
            if(GetTimeToHatch(egg).TotalMinutes > regularEggWaitTime){
                egg.purchaseTime = DateTime.Now.Ticks;
            }
        }
        else if (egg.eggType == EggType.golden){
            if(GetTimeToHatch(egg).TotalMinutes > goldenEggWaitTime){
                egg.purchaseTime = DateTime.Now.Ticks;
            }
        }
    }

    public EggSlot[] GetEggs(){
        return(eggSlots);
    }

    /// <summary>
    /// Starts the cooldown that the FREE_COINS entry checks before offering another video.
    /// </summary>
    public void VideoWatched(){
        nextVideoToWatch = DateTime.Now.AddMinutes(timeBetweenVideos);
        CloudManager.Instance.Save(nextVideoToWatch, "monetization=nextVideoToWatch", false);
        AnalyticsManager.Instance.WatchedFreeCoinsVideo();
    }

    public void RatedGame(){
        hasRatedGameVersion = true;
        CloudManager.Instance.Save(hasRatedGameVersion, "monetization=hasRatedGameVersion", true);
    }

    public void LoggedInToFacebook(){
        hasLoggedInToFacebook = true;
        CloudManager.Instance.Save(hasLoggedInToFacebook, "monetization=hasLoggedInToFacebook", false);
        AnalyticsManager.Instance.LoggedInWithFacebook();
    }

    public void FollowedUs(){
        hasFollowedUs = true;
        CloudManager.Instance.Save(hasFollowedUs, "monetization=hasFollowedUs", true);
    }

    public void InvitedFriends(){
        hasInvitedFriends = true;
        CloudManager.Instance.Save(hasInvitedFriends, "monetization=hasInvitedFriends", true);
    }

    /// <summary>
    /// Stores the current selection so SessionEnded can restore it if the trial character is still
    /// locked after its plays.
    /// </summary>
    public void TestingCharacter(string characterId){
        preTestCharacterId = GameManager.Instance.GetSelectedCharacter(true).id;
        isTestingCharacter = true;
        testCharacterId = characterId;
        testCharacterPlayCount = 0;
    }

    public int GetTestsLeft(){
        return (3-testCharacterPlayCount);
    }

    /// <summary>
    /// Setting the count to 10 ends the trial and keeps TEST_CHARACTER from being offered again,
    /// since that offer needs a count of 0.
    /// </summary>
    public void BuyTestCharacter(){
        GameManager.Instance.UnlockCharacter(testCharacterId, true);
        GameManager.Instance.SelectCharacter(testCharacterId, false);
        isTestingCharacter = false;
        testCharacterPlayCount = 10;
        AnalyticsManager.Instance.BoughtCharacter(testCharacterId, true);
    }

    /// <summary>
    /// Reads the app version as a single invariant-culture number, so "1.5" gives 1.5. A version
    /// that fails to parse is logged and stored as 1.
    /// </summary>
    private void SetGameVersionPlayed()
    {
        try
        {
            latestGameVersionPlayed = float.Parse(Application.version, CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            latestGameVersionPlayed = 1f;
        }
    }

    /// <summary>
    /// reload false is the startup load: it raises the session count and resets per-session state.
    /// reload true only reads stored values again. A multiplier below 1 is raised to 1, and a
    /// stored version of 0 is replaced by the current one.
    /// </summary>
    public void LoadProgress(bool reload){
        coinMultiplier = CloudManager.Instance.LoadFloat("monetization=coinMultiplier", true);
        if (coinMultiplier < 1.0f)
        {
            coinMultiplier = 1.0f;
        }
        if(!reload){
            latestGameVersionPlayed = CloudManager.Instance.LoadFloat("monetization=latestGameVersionPlayed", true);
            if (latestGameVersionPlayed == 0)
            {
                SetGameVersionPlayed();
            }
            sessionCount = CloudManager.Instance.LoadInt("monetization=sessionCount", true);
            sessionCount++;
        }
        // The defaults apply when no value is stored: the streak starts now, the free gift is
        // ready at once, the daily gift is due in five minutes, the video cooldown runs from now,
        // and the starter pack offer lasts a day.
        dailyRewardStartDate = CloudManager.Instance.LoadDateTime("monetization=dailyRewardStartDate", DateTime.Now, true);
        totalCollectedScore = CloudManager.Instance.LoadInt("monetization=totalCollectedScore", true);
        // Loaded into the field: the collectedScore setter would save its old value over the
        // stored lastCollectedScore.
        m_collectedScore = CloudManager.Instance.LoadInt("monetization=collectedScore", true);
        lastCollectedScore = CloudManager.Instance.LoadInt("monetization=lastCollectedScore", true);
        goalStep = CloudManager.Instance.LoadInt("monetization=goalStep", true);
        if (goalStep < 1)
        {
            goalStep = 1;
        }
        freeGiftsRecieved = CloudManager.Instance.LoadInt("monetization=freeGiftsRecieved", true);
        coinsLeftToEgg = GameManager.Instance.GetCoins() - regularEggCost;
        nextFreeGift = CloudManager.Instance.LoadDateTime("monetization=nextFreeGift", DateTime.Now, true);
        nextDailyGift = CloudManager.Instance.LoadDateTime("monetization=nextDailyGift", DateTime.Now.AddMinutes(5d), true);
        nextVideoToWatch = CloudManager.Instance.LoadDateTime("monetization=nextVideoToWatch", DateTime.Now.AddMinutes(timeBetweenVideos), false);
        startPackEndTime = CloudManager.Instance.LoadDateTime("monetization=startPackEndTime", DateTime.Now.AddDays(1), true);
        starterPackBought = CloudManager.Instance.LoadBool("monetization=starterPackBought", true);
        payingUser = CloudManager.Instance.LoadBool("monetization=payingUser", true);
        cannon.cannonRange = CloudManager.Instance.LoadInt("monetization=cannonRange", true);
        cannon.increasesEarned = CloudManager.Instance.LoadInt("monetization=increasesEarned", true);
        cannon.increasesUsed = CloudManager.Instance.LoadInt("monetization=increasesUsed", true);
        cannon.hasUsedCannon = CloudManager.Instance.LoadBool("monetization=hasUsedCannon", true);
        // Each slot's type is worked out from its counters, a timer that lies beyond the full wait
        // is restarted, and a slot with every bought egg hatched is marked empty.
        for (int i = 0; i < eggSlots.Length; i++) 
        {
            eggSlots[i].purchaseTime = CloudManager.Instance.LoadLong("monetization=egg" + i + "purchaseTime", true);
            eggSlots[i].eggsBought = CloudManager.Instance.LoadInt("monetization=egg" + i + "eggsBought", true);
            eggSlots[i].eggsHatched = CloudManager.Instance.LoadInt("monetization=egg" + i + "eggsHatched", true);
            eggSlots[i].skipMinutesEarned = CloudManager.Instance.LoadInt("monetization=egg" + i + "skipMinutesEarned", true);
            eggSlots[i].skipMinutesUsed = CloudManager.Instance.LoadInt("monetization=egg" + i + "skipMinutesUsed", true);
            eggSlots[i].eggTypeBought = CloudManager.Instance.LoadInt("monetization=egg" + i + "eggTypeBought", true);
            eggSlots[i].eggTypeUsed = CloudManager.Instance.LoadInt("monetization=egg" + i + "eggTypeUsed", true);
            eggSlots[i].eggType = (MonetizationManager.EggType)(eggSlots[i].eggTypeBought - eggSlots[i].eggTypeUsed);
            if (eggSlots[i].eggType == EggType.regular)
            {
                if(GetTimeToHatch(eggSlots[i]).TotalMinutes > regularEggWaitTime){
                    eggSlots[i].purchaseTime = DateTime.Now.Ticks;
                }
            }
            else if (eggSlots[i].eggType == EggType.golden)
            {
                if (GetTimeToHatch(eggSlots[i]).TotalMinutes > goldenEggWaitTime)
                {
                    eggSlots[i].purchaseTime = DateTime.Now.Ticks;
                }
            }
            if (eggSlots[i].eggsBought == eggSlots[i].eggsHatched)
            {
                eggSlots[i].eggType = EggType.empty;
            }
        }
        // Read with a dot as the decimal mark whatever the device's language; a version that is no
        // plain number, such as 1.2.3, reads as 0 and never counts as newer.
        float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out float gameVersion);
        hasRatedGameVersion = CloudManager.Instance.LoadBool("monetization=hasRatedGameVersion", true);
        // A newer app version clears the rated and invited flags, so both prompts can appear
        // again.
        if (latestGameVersionPlayed < gameVersion && !reload)
        {
            hasRatedGameVersion = false;
            CloudManager.Instance.ForceSave(hasRatedGameVersion, "monetization=hasRatedGameVersion", true);
        }
        hasInvitedFriends = CloudManager.Instance.LoadBool("monetization=hasInvitedFriends", true);
        if (latestGameVersionPlayed < gameVersion && !reload)
        {
            hasInvitedFriends = false;
            CloudManager.Instance.ForceSave(hasInvitedFriends, "monetization=hasInvitedFriends", true);
        }
        hasFollowedUs = CloudManager.Instance.LoadBool("monetization=hasFollowedUs", true);
        // gameWasUpdated must be decided before SetGameVersionPlayed stores the current version;
        // run in the other order, the comparison would never find an update.
        if(!reload){
            playCount = 0;
            isTestingCharacter = false;
            hasOfferedSpecialThisSession = false;
            hasLoggedInToFacebook = CloudManager.Instance.LoadBool("monetization=hasLoggedInToFacebook", false);
            if (latestGameVersionPlayed < gameVersion) {
                gameWasUpdated = true;
            } else {
                gameWasUpdated = false;
            }
            SetGameVersionPlayed();
        }
    }
}
