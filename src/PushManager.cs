using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Local push notes for hatching eggs and the next free and daily gifts, kept in a schedule that
/// SetupPushNotes rebuilds, and the prompt that asks the player to allow them.
/// </summary>
public class PushManager : Manager
{
    public class PushNote
    {
        public string text;
        public DateTime fireDate;
    }

    public static PushManager Instance { get; private set; }

    public List<PushNote> scheduledNotes = new List<PushNote>();

    bool registered;
    bool askedThisSession;
    int askAgainSession;
    float askAgainVersion;

    public override void Initialize()
    {
        Instance = this;
        registered = CloudManager.Instance.LoadBool("push=registered", true);
        askAgainSession = CloudManager.Instance.LoadInt("push=askAgainSession", true);
        askAgainVersion = CloudManager.Instance.LoadFloat("push=askAgainVersion", true);
    }

    public override void Startup()
    {
        SetupPushNotes();
    }

    /// <summary>
    /// Schedules a note for each egg still hatching and for the next gifts. Before the player has
    /// allowed notes nothing is scheduled, and the prompt is queued once a session when a note is due.
    /// </summary>
    public void SetupPushNotes()
    {
        scheduledNotes.Clear();
        MonetizationManager monetization = MonetizationManager.Instance;
        MonetizationManager.EggSlot[] eggs = monetization.GetEggs();

        for (int i = 0; i < eggs.Length; i++)
        {
            if (eggs[i].eggType != MonetizationManager.EggType.empty)
            {
                AddNote("PUSH_EGGHATCHED", DateTime.Now + monetization.GetTimeToHatch(eggs[i]));
            }
        }

        AddNote("PUSH_FREEGIFT", monetization.GetNextFreeGift());
        // The daily gift opens after the first free gift.
        if (monetization.GetFreeGiftsRecieved() > 0)
        {
            AddNote("PUSH_DAILYGIFT", monetization.GetNextDailyGift());
        }

        if (!registered)
        {
            if (scheduledNotes.Count > 0 && ShouldAsk())
            {
                askedThisSession = true;
                UIManager.Instance.PopIn("POPUP_ASKFORPUSH", true);
            }
            scheduledNotes.Clear();
        }
    }

    public void RegisterForLocalPush()
    {
        registered = CloudManager.Instance.Save(true, "push=registered", true);
        SetupPushNotes();
    }

    public void AskAgainLater()
    {
        askAgainSession = CloudManager.Instance.Save(MonetizationManager.Instance.sessionCount + 1, "push=askAgainSession", true);
    }

    public void AskAgainNextVersion()
    {
        askAgainVersion = CloudManager.Instance.Save(MonetizationManager.Instance.latestGameVersionPlayed, "push=askAgainVersion", true);
    }

    bool ShouldAsk()
    {
        MonetizationManager monetization = MonetizationManager.Instance;
        return !askedThisSession && monetization.sessionCount >= askAgainSession && monetization.latestGameVersionPlayed > askAgainVersion;
    }

    void AddNote(string key, DateTime fireDate)
    {
        if (fireDate > DateTime.Now)
        {
            scheduledNotes.Add(new PushNote { text = Language.Get(key), fireDate = fireDate });
        }
    }
}
