/*
 * Runs the screen shown before a run starts. Setup decides which buttons show, hiding the logo,
 * options, another button root and the login controls during the first play of the first session.
 * It also loads the localized pieces for the starter pack countdown and sets the cannon label.
 * Tick polls the game service login state once a second, quits the app on Escape when no popup is
 * open, and redraws the countdown whenever its rounded second changes. Jump and hold input go to
 * the Player found in Initialize, and a BoughtStarterPack game event hides the starter pack
 * button.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class Menu_PlayScreen : Menu
{
    public GameObject logo;
    public Image logoSprite;
    public GameObject optionsButtonRoot;
    public GameObject starterPackButton;
    public GameObject cannonButton;
    public TMPro.TextMeshProUGUI cannonLabel;
    public ParticleSystem changeParticle;
    public TMPro.TextMeshProUGUI starterPackCountdownLabel;
    public GameObject loginButton;
    public GameObject logoutButton;
    public GameObject noodleNewsMoreGamesButtonRoot;

    string endsInString;
    string hours;
    string minutes;
    string seconds;
    string lastChance;

    bool starterPackEnabled = false;
    System.DateTime starterPackEndTime;
    double lastSecondsLeft;
    bool hasJumped = false;

    float gpgsPollTimer;
    Player player;

    public override void Initialize()
    {
        base.Initialize();
        player = FindObjectOfType<Player>();
    }

    void Start()
    {
        Messenger.AddListener<GameEvent>("Game Event", OnGameEvent);
        LoadLogo();
    }

    public override void Setup()
    {
        base.Setup();
        hasJumped = false;

        int playCount = MonetizationManager.Instance.GetPlayCount();
        // The tutorial counts as active only with no plays yet in session 1; playCount 0 with
        // sessionCount 2 is not tutorial.
        bool tutorialIsActive = playCount == 0 && MonetizationManager.Instance.sessionCount == 1;

        logo.SetActive(!tutorialIsActive);
        optionsButtonRoot.SetActive(!tutorialIsActive);
        noodleNewsMoreGamesButtonRoot.SetActive(!tutorialIsActive);

        starterPackEnabled = MonetizationManager.Instance.IsStarterPackAvailable();
        starterPackButton.SetActive(starterPackEnabled);

        // The countdown strings are loaded only while the pack is available, which is also the
        // only time Tick reads them.
        if (starterPackEnabled)
        {
            starterPackEndTime = MonetizationManager.Instance.GetStarterPackEndTime();
            endsInString = Language.Get("POPUP_STARTERPACK_ENDSINSHORT");
            hours = "<size=-20>" + Language.Get("TIME_HOURS") + " </size>";
            minutes = "<size=-20>" + Language.Get("TIME_MINUTES") + " </size>";
            seconds = "<size=-20>" + Language.Get("TIME_SECONDS") + "</size>";
            lastChance = Language.Get("POPUP_STARTERPACK_LASTCHANCE");
        }

        MonetizationManager.Cannon cannon = MonetizationManager.Instance.GetCannon();
        bool unlocked = cannon.cannonRange > 0;
        cannonButton.SetActive(unlocked);
        // The label shows the tutorial text until the cannon has been used once, then the
        // range-increase notice, and otherwise the current range. The particle plays in the first
        // two cases.
        if(!cannon.hasUsedCannon)
        {
            cannonLabel.text = Language.Get("MENU_PLAYSCREEN_CANNONTUTORIAL");
            changeParticle.Play();
        }
        else if(cannon.justIncreasedRange)
        {
            cannonLabel.text = Language.Get("MENU_PLAYSCREEN_CANNONINCREASE");
            changeParticle.Play();
        }
        else
        {
            cannonLabel.text = Language.Get("BUTTON_CANNON").Replace("<AMOUNT>", cannon.cannonRange.ToString());
        }

        CheckLoggedInState(tutorialIsActive);
    }

    public override void Tick()
    {
        base.Tick();

        // gpgsPollTimer starts at 0, so the first Tick checks the login state at once; after that
        // it checks once per second.
        gpgsPollTimer -= Time.deltaTime;
        if (gpgsPollTimer <= 0f)
        {
            int playCount = MonetizationManager.Instance.GetPlayCount();
            bool tutorialIsActive = playCount == 0 && MonetizationManager.Instance.sessionCount == 1;
            CheckLoggedInState(tutorialIsActive);

            gpgsPollTimer = 1f;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && !UIManager.Instance.IsAnyPopupActive())
        {
            Application.Quit();
        }

        if (starterPackEnabled)
        {
            TimeSpan remainingTime = starterPackEndTime - DateTime.Now;

            // Redraws only when the rounded second changes; for example, 3661.4 and 3661.2 both
            // round to 3661, so there is no redraw.
            if (Mathf.RoundToInt((float)lastSecondsLeft) != Mathf.RoundToInt((float)remainingTime.TotalSeconds))
            {
                if (remainingTime.TotalSeconds > 0)
                {
                    string countdown = string.Empty;

                    // Zero parts are left out: 1 h 0 min 5 s becomes the hour number plus its
                    // unit, then the second number plus its unit. Hours is only the hours
                    // component of the span (0 to 23).
                    if (remainingTime.Hours > 0)
                    {
                        countdown += remainingTime.Hours.ToString() + hours;
                    }
                    if (remainingTime.Minutes > 0)
                    {
                        countdown += remainingTime.Minutes.ToString() + minutes;
                    }
                    if (remainingTime.Seconds > 0)
                    {
                        countdown += remainingTime.Seconds.ToString() + seconds;
                    }

                    starterPackCountdownLabel.text = endsInString.Replace("<COUNTDOWN>", "\n" + countdown);
                }
                else
                {
                    // Once no time is left, the label shows the last-chance text instead of a
                    // countdown.
                    starterPackCountdownLabel.text = lastChance;
                }

                lastSecondsLeft = remainingTime.TotalSeconds;
            }
        }
    }

    public void OnClickOptions()
    {
        UIManager.Instance.PopIn("POPUP_OPTIONS", false);
    }

    public void OnClickLogin()
    {
        GameServiceManager.Instance.Login(CheckButtonState);
    }

    public void OnClickLogout()
    {
        GameServiceManager.Instance.Logout(CheckButtonState);
    }

    /// <summary>
    /// Callback for login and logout. Unlike CheckLoggedInState, it does not take the tutorial into
    /// account.
    /// </summary>
    void CheckButtonState()
    {
        bool isLoggedIn = GameServiceManager.Instance.IsLoggedIn();
        loginButton.SetActive(!isLoggedIn);
        logoutButton.SetActive(isLoggedIn);
    }

    public void OnClickNoodleNewsMoreGames()
    {
        AdManager.Instance.ShowNoodleNewsMoreGames();
    }

    public void OnClickStarterPack()
    {
        UIManager.Instance.PopIn("POPUP_STARTERPACK", false);
    }

    public void OnClickSkipTo()
    {
        UIManager.Instance.PopIn("POPUP_USECANNON", false);
    }

    /// <summary>
    /// hasJumped stops a second tap from jumping again before the screen has pushed out; Setup
    /// clears it.
    /// </summary>
    public void OnClickJump()
    {
        if (!hasJumped)
        {
            hasJumped = true;
            player.Jump();
            HUD.Instance.ShowDailyMission();
            PushOut();
        }
    }

    public void OnHold()
    {
        player.Hold(true);
    }

    public void OnCancel()
    {
        player.Hold(false);
    }

    /// <summary>
    /// Also reloads the logo, which has a separate sprite for Chinese.
    /// </summary>
    public void ChangedLanguage(LanguageCode code)
    {
        endsInString = Language.Get("POPUP_STARTERPACK_ENDSINSHORT");
        LoadLogo();
    }

    /// <summary>
    /// During the tutorial both buttons stay hidden; otherwise exactly one of login and logout
    /// shows.
    /// </summary>
    void CheckLoggedInState(bool tutorialIsActive)
    {
        bool isLoggedIn = GameServiceManager.Instance.IsLoggedIn();
        loginButton.SetActive(!isLoggedIn && !tutorialIsActive);
        logoutButton.SetActive(isLoggedIn && !tutorialIsActive);
    }

    void LoadLogo()
    {
        string assetLogoPath;

        if (Language.CurrentLanguage() == LanguageCode.ZH)
        {
            assetLogoPath = "UI/fluffylogo_zh";
        }
        else
        {
            assetLogoPath = "UI/fluffylogo";
        }

        logoSprite.sprite = Resources.Load(assetLogoPath, typeof(Sprite)) as Sprite;
    }

    void OnGameEvent(GameEvent gameEvent)
    {
        // The this == null test uses Unity's destroyed-object comparison, so an event that arrives
        // after this component is destroyed, or while the screen is inactive, is ignored.
        if (this == null || !this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (gameEvent == GameEvent.BoughtStarterPack)
        {
            starterPackEnabled = false;
            starterPackButton.SetActive(false);
        }
    }
}
