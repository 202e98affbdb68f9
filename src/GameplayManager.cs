using UnityEngine;

/// <summary>
/// Runs the rounds: ticks the player, counts the platforms climbed as the score, and ends the round
/// once the player has died. Every state change is broadcast as "Gameplay Event".
/// </summary>
public class GameplayManager : Manager
{
    public static GameplayManager Instance { get; private set; }

    public GameplayState currentState { get; private set; }

    private Player player;
    private Rigidbody2D playerRigidbody;
    private CaptureState captureState;
    private int score;
    private int powerupsUsed;

    public override void Initialize()
    {
        Instance = this;
    }

    public override void Startup()
    {
        player = GameManager.Instance.renderInfo.player;
        playerRigidbody = player.GetComponent<Rigidbody2D>();
        captureState = FindObjectOfType<CaptureState>();
        player.Setup();
        LevelManager.Instance.Restart();
        SetState(GameplayState.prestart);
        UIManager.Instance.PushIn("MENU_PLAYSCREEN");
    }

    public override void Tick()
    {
        player.Tick();
        // Only the play screen's jump can lift the player during prestart, so rising starts the
        // round.
        if (currentState == GameplayState.prestart && playerRigidbody.velocity.y > 0.1f)
        {
            SetState(GameplayState.playing);
        }
        else if (currentState == GameplayState.died)
        {
            SetState(GameplayState.endSession);
        }
    }

    void FixedUpdate()
    {
        player.FixedTick();
    }

    public GameplayState GetState()
    {
        return currentState;
    }

    public void SetState(GameplayState state)
    {
        currentState = state;
        Messenger.Broadcast<GameplayState>("Gameplay Event", state);
        switch (state)
        {
            case GameplayState.playing:
                AnalyticsManager.Instance.PlayStarted();
                // The round is recorded for the share GIF, from the first jump to the fall.
                captureState.SetState(CaptureState.State.gif);
                Recorder.Instance.Record();
                break;
            case GameplayState.died:
                Recorder.Instance.Pause();
                captureState.DisableGifCamera();
                break;
            case GameplayState.endSession:
                EndSession();
                break;
            case GameplayState.restart:
                Restart();
                break;
        }
    }

    public int GetScore()
    {
        return score;
    }

    /// <summary>
    /// Called on landing; the score is the highest platform step the player has stood on.
    /// </summary>
    public void UpdateScore(Transform playerTransform)
    {
        int step = Mathf.RoundToInt(playerTransform.position.y / LevelManager.Instance.distanceBetweenPlatforms);
        if (step > score)
        {
            score = step;
        }
    }

    public void UsedPowerup()
    {
        powerupsUsed++;
    }

    void EndSession()
    {
        bool beatOwnScore = score > GameManager.Instance.GetHighscore();
        if (beatOwnScore)
        {
            GameManager.Instance.SetHighscore(score, true);
        }
        FacebookManager.Instance.SetBeatenFriends(score);
        bool beatFriendsScore = FacebookManager.Instance.beatenFriends.Count > 0;
        bool missionCompleted = MissionManager.Instance.CheckMission(score);
        AnalyticsManager.Instance.PlayEnded(GameManager.Instance.GetHighscore(), score);
        MonetizationManager.Instance.SessionEnded(score, beatOwnScore, beatFriendsScore, missionCompleted);
        UIManager.Instance.PushIn("MENU_MAINSCREEN");
        AdManager.Instance.ShowInterstitial("all");
        Debug.Log("Round ended: score " + score + ", powerups used " + powerupsUsed);
    }

    void Restart()
    {
        score = 0;
        powerupsUsed = 0;
        player.Restart();
        LevelManager.Instance.cameraAim.Restart();
        LevelManager.Instance.Restart();
        SetState(GameplayState.prestart);
        UIManager.Instance.PushIn("MENU_PLAYSCREEN");
    }
}
