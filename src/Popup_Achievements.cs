/*
 * Builds the achievements popup. Initialize clones the entry template once for each achievement in
 * GameServiceManager's list and hides the template. Each Setup fills the clones in list order and
 * shows the count of unlocked achievements out of the total. Each Popup_Achievement_Entry picks
 * the locked or finished texts, icon and coin reward, and OnDisable clears the entries' override
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_Achievement_Entry : MonoBehaviour
{
    public UnityEngine.UI.Image progress;
    public TMPro.TextMeshProUGUI titleLabel;
    public TMPro.TextMeshProUGUI descriptionLabel;
    public TMPro.TextMeshProUGUI rewardLabel;
    public UnityEngine.UI.Image completed;
    public UnityEngine.UI.Image icon;

    /// <summary>
    /// A locked achievement shows a generic title and icon, the unfinished description and a coin
    /// reward of value times coinMultiplier; for example, value 50 with multiplier 2 shows 100. An
    /// unlocked one uses its own id as the title key and icon path and shows no reward.
    /// </summary>
    public void Setup(GameServiceManager.Achievement achievement)
    {
        string title = string.Empty;
        string description = string.Empty;
        string reward = string.Empty;
        string spritePath = "UI/" + achievement.id;
        string singularString = string.Empty;

        // Character-unlock achievements with an amount of 1 use the _SINGLE text key variant for
        // singular wording.
        if (achievement.achievementType == GameServiceManager.AchievementType.UnlockCharacters && achievement.achievementAmount == 1)
        {
            singularString = "_SINGLE";
        }

        if (!achievement.isUnlocked)
        {
            spritePath = "UI/ACHIEVEMENT_LOCKED";
            title = Language.Get("POPUP_ACHIEVEMENTS_LOCKED");
            description = Language.Get(achievement.description + "_UNFINISHED" + singularString);
            reward = Language.Get("POPUP_ACHIEVEMENTS_GET").Replace("<AMOUNT>", "\n" + (achievement.value * MonetizationManager.Instance.coinMultiplier).ToString()) + "<nobr> </nobr><sprite name=coin>";
        }
        else
        {
            title = Language.Get(achievement.id);
            description = Language.Get(achievement.description + "_FINISHED" + singularString);
            reward = string.Empty;
        }

        // <AMOUNT> is replaced after the key lookup, so it applies to both the locked and the
        // finished description.
        description = description.Replace("<AMOUNT>", achievement.achievementAmount.ToString());
        titleLabel.text = title;
        descriptionLabel.text = description;
        rewardLabel.text = reward;
        completed.enabled = achievement.isUnlocked;

        // progress is cast to float for fillAmount, which Unity clamps to the range 0 to 1.
        progress.fillAmount = (float)achievement.progress;

        icon.overrideSprite = Resources.Load<Sprite>(spritePath);
    }

    /// <summary>
    /// Clearing overrideSprite drops the reference to the loaded icon; Setup loads it again.
    /// </summary>
    public void UnloadImage()
    {
        icon.overrideSprite = null;
    }
}
public class Popup_Achievements : Popup
{
    public UnityEngine.UI.ScrollRect scroller;
    public RectTransform grid;
    public Popup_Achievement_Entry entryTemplate;
    public UnityEngine.UI.Image nativeAchievementIcon;
    public TMPro.TextMeshProUGUI completedLabel;
    public Transform androidBadgeRoot;

    Popup_Achievement_Entry[] entries;

    public override void Initialize()
    {
        base.Initialize();

        nativeAchievementIcon.sprite = Resources.Load("UI/Achievements_GPG", typeof(Sprite)) as Sprite;

        GameObject androidBadge = Instantiate(Resources.Load("UI/AndroidBadge", typeof(GameObject))) as GameObject;
        androidBadge.transform.SetParent(androidBadgeRoot);
        androidBadge.transform.localScale = Vector3.one;
        androidBadge.transform.localPosition = Vector3.zero;
        
        // The number of entries is fixed here, and Setup indexes achievements by entry index, so
        // the list must not shrink after Initialize.
        int amount = GameServiceManager.Instance.achievements.Count;
        entries = new Popup_Achievement_Entry[amount];

        Transform parent = entryTemplate.transform.parent;
        for (int i = 0; i < amount; i++)
        {
            // Clones share the template's parent, so they land in the same grid layout.
            Popup_Achievement_Entry entry = Instantiate(entryTemplate);
            entry.transform.SetParent(parent);
            entry.transform.localScale = Vector3.one;

            entries[i] = entry;
        }

        entryTemplate.gameObject.SetActive(false);
    }

    public override void Tick()
    {
        base.Tick();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickClose();
        }
    }

    public override void Setup()
    {
        base.Setup();
        int complete = 0;
        List<GameServiceManager.Achievement> achievements = GameServiceManager.Instance.achievements;

        for (int i = 0; i < entries.Length; i++)
        {
            entries[i].Setup(achievements[i]);

            if (achievements[i].isUnlocked)
            {
                complete++;
            }
        }

        completedLabel.text = Language.Get("POPUP_ACHIEVEMENTS_AMOUNT").Replace("<AMOUNT>", complete + "/" + achievements.Count);
    }

    public void OnClickNativeAchievement()
    {
        GameServiceManager.Instance.ShowAchievements();
    }

    public void OnClickClose()
    {
        PopOut();
    }

    void OnDisable()
    {
        if (entries != null)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].UnloadImage();
            }
        }
    }
}
