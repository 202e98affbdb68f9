using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-play overlay: today's mission shown for a few seconds when a round starts, and countdown
/// timers that follow timed platforms and coins.
/// </summary>
public class HUD : MonoBehaviour
{
    class Timer
    {
        public Transform target;
        public Vector3 offset;
        public float timeLeft;
        public TMPro.TextMeshProUGUI label;
    }

    public static HUD Instance { get; private set; }

    public GameObject dailyMissionRoot;
    public TMPro.TextMeshProUGUI dailyMissionLabel;
    public float dailyMissionDuration = 3f;
    // Copied for each timer; shows the whole seconds left.
    public TMPro.TextMeshProUGUI timerTemplate;

    private float dailyMissionTimeLeft;
    private List<Timer> timers = new List<Timer>();

    void Awake()
    {
        Instance = this;
        dailyMissionRoot.SetActive(false);
        timerTemplate.gameObject.SetActive(false);
        Messenger.AddListener<GameplayState>("Gameplay Event", OnGameplayEvent);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<GameplayState>("Gameplay Event", OnGameplayEvent);
    }

    // A new round starts without the last round's timers.
    void OnGameplayEvent(GameplayState state)
    {
        if (state == GameplayState.restart)
        {
            foreach (Timer timer in timers)
            {
                timer.target = null;
                timer.label.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows nothing when today's mission is already done.
    /// </summary>
    public void ShowDailyMission()
    {
        if (!MissionManager.Instance.HasActiveMission())
        {
            return;
        }
        MissionManager.Mission mission = MissionManager.Instance.GetTodaysMission();
        dailyMissionLabel.text = Language.Get(mission.textKey).Replace("<SCORE>", mission.score.ToString());
        dailyMissionRoot.SetActive(true);
        dailyMissionTimeLeft = dailyMissionDuration;
    }

    /// <summary>
    /// Counts duration seconds down at the target's position plus offset. A timer ends early when
    /// its target is turned off, as a collected coin is.
    /// </summary>
    public void SetupTimer(Transform target, float duration, Vector3 offset)
    {
        Timer timer = timers.Find(t => t.target == null);
        if (timer == null)
        {
            timer = new Timer();
            timer.label = Instantiate(timerTemplate);
            timer.label.transform.SetParent(timerTemplate.transform.parent);
            timers.Add(timer);
        }
        timer.target = target;
        timer.offset = offset;
        timer.timeLeft = duration;
        timer.label.gameObject.SetActive(true);
        UpdateTimer(timer);
    }

    void Update()
    {
        if (dailyMissionTimeLeft > 0f)
        {
            dailyMissionTimeLeft -= Time.deltaTime;
            if (dailyMissionTimeLeft <= 0f)
            {
                dailyMissionRoot.SetActive(false);
            }
        }

        for (int i = 0; i < timers.Count; i++)
        {
            if (timers[i].target != null)
            {
                timers[i].timeLeft -= Time.deltaTime;
                UpdateTimer(timers[i]);
            }
        }
    }

    private void UpdateTimer(Timer timer)
    {
        if (timer.timeLeft <= 0f || !timer.target.gameObject.activeInHierarchy)
        {
            timer.target = null;
            timer.label.gameObject.SetActive(false);
            return;
        }
        timer.label.transform.position = timer.target.position + timer.offset;
        timer.label.text = Mathf.CeilToInt(timer.timeLeft).ToString();
    }
}
