using System;
using System.Collections.Generic;

/// <summary>
/// One daily mission a day, taken in turn from the list by the date: reach its score in a round.
/// The day it was completed is saved, so it stays done until the next day.
/// </summary>
public class MissionManager : Manager
{
    [Serializable]
    public class Mission
    {
        // Language key of the text; <SCORE> in it is replaced by score.
        public string textKey;
        public int score;
    }

    public static MissionManager Instance { get; private set; }

    public List<Mission> missions = new List<Mission>();

    private string completedDay;

    public override void Initialize()
    {
        Instance = this;
        completedDay = CloudManager.Instance.LoadString("mission=completedDay", true);
    }

    public Mission GetTodaysMission()
    {
        return missions[DateTime.Now.DayOfYear % missions.Count];
    }

    public bool HasActiveMission()
    {
        return missions.Count > 0 && completedDay != Today();
    }

    /// <summary>
    /// Called with a round's score; true when that score completes today's mission.
    /// </summary>
    public bool CheckMission(int score)
    {
        if (!HasActiveMission() || score < GetTodaysMission().score)
        {
            return false;
        }
        completedDay = CloudManager.Instance.Save(Today(), "mission=completedDay", true);
        return true;
    }

    private string Today()
    {
        return DateTime.Now.ToString("yyyyMMdd");
    }
}
