/*
 * Tracks achievements and sign-in to the platform game service. Initialize restores the sign-out
 * flag and each achievement's unlocked state. Startup and every Tick recompute progress from
 * counters in GameManager and MonetizationManager; an achievement reaching its goal is saved as
 * unlocked and pays its coins. Startup signs in unless the player signed out. A successful sign-in
 * clears that flag and reports every unlocked achievement, so those earned while signed out still
 * reach the service.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sign-in to the platform's game service through Unity's Social API, and the achievements: their
/// progress comes from the game's counters, they unlock once and are reported while signed in.
/// </summary>
public class GameServiceManager : Manager
{
    public enum AchievementType
    {
        UnlockCharacters,
        ReachHighscore,
        CollectScore,
        HatchEggs
    }

    [Serializable]
    public class Achievement
    {
        public string id;
        public string description;
        public AchievementType achievementType;
        public int achievementAmount;
        // Coins shown as the reward, before the coin multiplier.
        public int value;
        public bool isUnlocked;
        // 0 to 1.
        public double progress;
    }

    public static GameServiceManager Instance { get; private set; }

    public List<Achievement> achievements = new List<Achievement>();

    // Unity's Social API has no sign-out, so signing out is kept here.
    bool signedOut;

    public override void Initialize()
    {
        Instance = this;
        signedOut = CloudManager.Instance.LoadBool("gameservice=signedOut", true);

        // Read before Startup's first update, so achievements already unlocked are not rewarded
        // again.
        for (int i = 0; i < achievements.Count; i++)
        {
            achievements[i].isUnlocked = CloudManager.Instance.LoadBool("gameservice=achievement_" + achievements[i].id, true);
        }
    }

    public override void Startup()
    {
        UpdateAchievements();

        if (!signedOut)
        {
            Login(null);
        }
    }

    public override void Tick()
    {
        UpdateAchievements();
    }

    public bool IsLoggedIn()
    {
        // Social.localUser can stay authenticated after Logout, so the local flag decides.
        return !signedOut && Social.localUser.authenticated;
    }

    public void Login(Action callback)
    {
        Social.localUser.Authenticate(delegate (bool success)
        {
            if (success)
            {
                // Clearing the flag makes the next launch sign in again from Startup.
                signedOut = CloudManager.Instance.Save(false, "gameservice=signedOut", true);

                for (int i = 0; i < achievements.Count; i++)
                {
                    if (achievements[i].isUnlocked)
                    {
                        Social.ReportProgress(achievements[i].id, 100.0, null);
                    }
                }
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    public void Logout(Action callback)
    {
        // Only the saved flag changes; the Social session itself is left alone.
        signedOut = CloudManager.Instance.Save(true, "gameservice=signedOut", true);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Opens the native achievements window, signing in first when needed.
    /// </summary>
    public void ShowAchievements()
    {
        if (IsLoggedIn())
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Login(delegate
            {
                // Checked again because sign-in can fail, in which case nothing is shown.
                if (IsLoggedIn())
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    void UpdateAchievements()
    {
        for (int i = 0; i < achievements.Count; i++)
        {
            Achievement achievement = achievements[i];
            // The float cast avoids integer division. A highscore of 120 against an amount of 200
            // gives 0.6; a highscore of 250 is clamped to 1.
            achievement.progress = Mathf.Clamp01((float)GetAmount(achievement.achievementType) / achievement.achievementAmount);

            if (!achievement.isUnlocked && achievement.progress >= 1.0)
            {
                // Saved as unlocked before the coins are paid, so later ticks skip this branch and
                // the reward comes once. A value of 50 with a coin multiplier of 1.5 pays 75
                // coins.
                achievement.isUnlocked = CloudManager.Instance.Save(true, "gameservice=achievement_" + achievement.id, true);
                GameManager.Instance.ChangeCoins(Mathf.RoundToInt(achievement.value * MonetizationManager.Instance.coinMultiplier), true);

                if (IsLoggedIn())
                {
                    Social.ReportProgress(achievement.id, 100.0, null);
                }
            }

            if (achievement.isUnlocked)
            {
                // Keeps an unlocked achievement full even when its counter reads lower.
                achievement.progress = 1.0;
            }
        }
    }

    int GetAmount(AchievementType type)
    {
        switch (type)
        {
            case AchievementType.UnlockCharacters:
                // The first character is unlocked from the start.
                return GameManager.Instance.GetCharactersUnlockedCount() - 1;
            case AchievementType.ReachHighscore:
                return GameManager.Instance.GetHighscore();
            case AchievementType.CollectScore:
                return MonetizationManager.Instance.collectedScore;
            default:
                // Covers HatchEggs and any type without a case of its own.
                return MonetizationManager.Instance.GetEggsHatched();
        }
    }
}
