/*
 * Runs the game's ads through the Heyzap SDK (interstitials and rewarded videos) and
 * cross-promotion creatives through NoodleNewsClient. Initialize registers SDK display listeners,
 * Startup fetches ads and hooks Noodle News events, Tick runs the interstitial cooldown, and
 * OnApplicationPause tries an ad whenever the app resumes. The flags showingInterstitial,
 * showingRewardedVideo and showingNoodleNews are shared by these paths to keep formats from
 * stacking, and every show or hide mutes or unmutes game sound through GameManager. It relies on
 * MonetizationManager, UIManager and GameManager instances existing before Startup and any resume.
 */
using UnityEngine;
using System.Collections;
using Heyzap;
using System;
using BeldaRia;

public class AdManager : Manager {

    /// <summary>
    /// Result handed to the rewarded-video callback.
    /// </summary>
    public enum AdResult { failed, success }

    /// <summary>
    /// Passed to HeyzapAds.Start in Initialize, so it must be set before Initialize runs.
    /// </summary>
    public string providerId;    
    /// <summary>
    /// ShowInterstitial refuses until MonetizationManager.sessionCount is at least this; with the
    /// default 2, session 1 never gets an interstitial.
    /// </summary>
    public int sessionsBeforeInterstitialStart = 2;
    /// <summary>
    /// Cap compared with shownInterstitials; once the count reaches it, ShowInterstitial returns
    /// without showing anything.
    /// </summary>
    public int interstitialsPerSession = 3;
    /// <summary>
    /// Converted to seconds for interstitialTimer, e.g. 2.0 gives 120 seconds between
    /// interstitials.
    /// </summary>
    public float minutesBetweenInterstitials = 2.0f;

    /// <summary>
    /// Starts true, so until a hide or audio_finished event or a resume clears it,
    /// TryShowNoodleNews and the resume path act as if an interstitial is on screen.
    /// </summary>
    bool showingInterstitial = true;

    /// <summary>
    /// Stored by ShowRewardedVideo and invoked with adFinishedResult when the SDK reports
    /// incentivized_result_complete.
    /// </summary>
    Action<AdResult> adFinishedCallback;
    AdResult adFinishedResult;
    bool showingRewardedVideo = false;

    public bool debugAdAvailable = true;
    public AdResult debugSuccessState = AdResult.success;

    int shownInterstitials;
    /// <summary>
    /// Seconds left before another interstitial is allowed; Tick counts it down and a shown
    /// interstitial resets it.
    /// </summary>
    float interstitialTimer;

    /// <summary>
    /// True between Noodle News will-show and did-dismiss events; while set, a resume shows no
    /// other ad.
    /// </summary>
    bool showingNoodleNews = false;

    /// <summary>
    /// Set when a creative that muted sound is dismissed; Tick consumes it.
    /// </summary>
    bool didShowNoodleNews = false;
    /// <summary>
    /// Records that this manager muted sound for the current creative, so dismissal unmutes only in
    /// that case.
    /// </summary>
    bool _didNoodleNewsMuteMixer = false;

    public static AdManager Instance { get; private set; }

    public override void Initialize()
    {
        AdManager.Instance = this;        
        HeyzapAds.Start(providerId, 64);

        HZInterstitialAd.SetDisplayListener(delegate (string adState, string adTag)
        {
            // Interstitial appearing or starting audio: mark it on screen and mute the game.
            if (adState.Equals("audio_starting") || adState.Equals("show"))
            {
                showingInterstitial = true;
                MuteSound();
            }

            if (adState.Equals("audio_finished") || adState.Equals("hide"))
            {
                // On hide, fetch the same tag again so the next one is loading, then clear the
                // flag and unmute.
                RequestInterstitial(adTag);
                showingInterstitial = false;
                UnMuteSound();
            }
        });

        HZIncentivizedAd.SetDisplayListener(delegate (string adState, string adTag)
        {
            // Reward earned: unmute and report to the caller of ShowRewardedVideo.
            if (adState.Equals("incentivized_result_complete"))
            {
                UnMuteSound();
                RewardedVideoWatched();
            }

            if (adState.Equals("audio_starting") || adState.Equals("show"))
            {
                MuteSound();
            }

            if (adState.Equals("audio_finished") || adState.Equals("hide"))
            {
                // Unmute can also run here after result_complete already unmuted; a second unmute
                // leaves sound on.
                UnMuteSound();
                showingRewardedVideo = false;
            }
            
        });               
    }

    public override void Startup()
    {
        RequestVideoAd();

        // Paying users get no interstitial fetch or cooldown; ShowInterstitial also refuses them.
        if (MonetizationManager.Instance.payingUser == false)
        {
            RequestInterstitial("all");
            // Cooldown starts at startup, so the first interstitial comes no sooner than
            // minutesBetweenInterstitials after launch.
            interstitialTimer = minutesBetweenInterstitials * 60.0f;
        }

        StartOrResumeNoodleNews();
        NoodleNewsClient.OnWillShowCreative += OnWillShowNoodleNewsCreative;
        NoodleNewsClient.OnDidDismissCreative += OnDidDismissNoodleNewsCreative;

        // Gives Noodle News a chance to show a creative one second after startup.
        StartCoroutine(NoodleNewsStartupCreativeCheck());
    }

    public override void Tick()
    {
        base.Tick();

        if (didShowNoodleNews)
        {
            // Runs on the first Tick after dismissing a creative that muted sound; it unmutes
            // again and clears the flag so it acts once per dismissal.
            if (_didNoodleNewsMuteMixer == false)
            {
                didShowNoodleNews = false;
                UnMuteSound();
            }
        }

        if (interstitialTimer > 0)
        {
            // Only counts down while positive, so it can end just below zero, which
            // ShowInterstitial treats as elapsed.
            interstitialTimer -= Time.deltaTime;
        }
    }

    private void OnApplicationPause(bool paused)
    {
        // Each resume restarts or resumes the Noodle News session before any ad decision.
        if (!paused)
        {
            StartOrResumeNoodleNews();
        }

        UIManager.popupObject popup = UIManager.Instance.GetActivePopup();
        bool popupIsShop = false;

        if (popup != null)
        {
            // On the shop and starter-pack popups no ad is shown on resume.
            if (popup.popupID == "POPUP_BUYDIAMONDS" ||
                popup.popupID == "POPUP_BUYCOINS" ||
                popup.popupID == "POPUP_STARTERPACK")
            {
                popupIsShop = true;
            }
        }

        // Resumed with nothing else on screen: try Noodle News first and fall back to the
        // into-view interstitial, which still has to pass ShowInterstitial's session, cap and
        // cooldown checks.
        if (paused == false && showingInterstitial == false && showingRewardedVideo == false && showingNoodleNews == false && popupIsShop == false)
        {
            bool didShowNoodleNewsCreative = TryShowNoodleNews();

            if (didShowNoodleNewsCreative == false)
            {
                ShowInterstitial("into-view");
            }
        }
        else if (paused == false)
        {
            //did resume from ad case
            showingInterstitial = false;
        }
    }

    #region "Noodle News"

    private void StartOrResumeNoodleNews()
    {
        // Maps the runtime platform to the session label; anything but Android and iPhone, such as
        // the editor, reports "unknown".
        string platformString = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android: platformString = "google"; break;
            case RuntimePlatform.IPhonePlayer: platformString = "ios"; break;
            default: platformString = "unknown"; break;
        }

        NoodleNewsClient.StartSession(platformString);
    }

    /// <summary>
    /// Shows a pending creative only when the tutorial is disabled, no interstitial or rewarded
    /// video is up, and the user is past session 1 or has more than 3 plays; e.g. session 1 with 4
    /// plays qualifies, with 3 plays it does not. Returns whether it showed one.
    /// </summary>
    public bool TryShowNoodleNews()
    {
        bool showedCreative = false;

        bool readyForNoodleNews = NoodleNewsClient.HasPendingCreative();
        bool isTutorialGame = (MonetizationManager.Instance.tutorialState != MonetizationManager.TutorialState.disabled);
        bool oldEnoughUser = (MonetizationManager.Instance.sessionCount > 1 || MonetizationManager.Instance.GetPlayCount() > 3);

        if (readyForNoodleNews && isTutorialGame == false && showingRewardedVideo == false && showingInterstitial == false && oldEnoughUser)
        {
            NoodleNewsClient.ShowCreative();
            showedCreative = true;
        }

        return showedCreative;
    }

    private System.Collections.IEnumerator NoodleNewsStartupCreativeCheck()
    {
        // Real-time wait, so a zero Time.timeScale does not hold it back.
        yield return new WaitForSecondsRealtime(1.0f);
        TryShowNoodleNews();
    }

    public void ShowNoodleNewsMoreGames()
    {
        NoodleNewsClient.ShowMoreGames();
    }

    private void OnWillShowNoodleNewsCreative(bool shouldMuteAudio)
    {
        showingNoodleNews = true;

        // Mutes only when the SDK asks, and remembers it so dismissal knows to unmute.
        if (shouldMuteAudio)
        {
            MuteSound();
            _didNoodleNewsMuteMixer = true;
        }
    }

    private void OnDidDismissNoodleNewsCreative(bool positiveActionTaken)
    {
        showingNoodleNews = false;

        // Unmutes only if this manager muted for the creative, then flags Tick to unmute once
        // more.
        if (_didNoodleNewsMuteMixer)
        {
            UnMuteSound();
            _didNoodleNewsMuteMixer = false;
            didShowNoodleNews = true;
        }
    }
    #endregion

    #region "Video"
    /// <summary>
    /// Shows a rewarded video if one is loaded; the callback runs later from the display listener,
    /// not from this method.
    /// </summary>
    public void ShowRewardedVideo(Action<AdResult> callback)
    {
        adFinishedCallback = callback;

        if (HZIncentivizedAd.IsAvailable())
        {
            showingRewardedVideo = true;
            HZIncentivizedAd.Show();
            // Result is set to success when the video starts and is passed on by
            // RewardedVideoWatched.
            adFinishedResult = AdResult.success;
        }
        else
        {
            // No video loaded: nothing is shown and the callback is not invoked here.
            adFinishedResult = AdResult.failed;
            showingRewardedVideo = false;
        }
    }
    #endregion

    #region "Interstitials"
    /// <summary>
    /// Shows an interstitial for the tag only if the user is non-paying, the session count is high
    /// enough, the per-session cap is not reached, the cooldown has run out, and the SDK has one
    /// loaded; e.g. sessionCount 1 with the default of 2 returns at once.
    /// </summary>
    public void ShowInterstitial(string tag)
    {
        bool enoughSessionsPassed = MonetizationManager.Instance.sessionCount >= sessionsBeforeInterstitialStart;
        bool enoughTimePassed = interstitialTimer <= 0;
        bool enoughAdsShown = shownInterstitials >= interstitialsPerSession;

        if (MonetizationManager.Instance.payingUser || enoughAdsShown || enoughTimePassed == false || enoughSessionsPassed == false)
        {

            return;
        }

        if (IsInterstitialAvailable(tag))
        {
            // Cooldown and count are updated before the show call, so they apply from this point.
            interstitialTimer = minutesBetweenInterstitials * 60;
            shownInterstitials += 1;
            showingInterstitial = true;
            HZShowOptions showOptions = new HZShowOptions();
            showOptions.Tag = tag;
            HZInterstitialAd.ShowWithOptions(showOptions);
        }
    }
    #endregion

    #region "Ad States"

    public void ShowDebugAdWindow()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public bool IsRewardedVideoAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool IsInterstitialAvailable(string tag)
    {
        return HZInterstitialAd.IsAvailable(tag);
    }

    public bool IsShowingRewardedVideo()
    {
        return this.showingRewardedVideo;
    }

    #endregion

    /// <summary>
    /// Reports the stored result, clears the video flag and fetches the next video so one is ready
    /// for the next request.
    /// </summary>
    void RewardedVideoWatched()
    {
        adFinishedCallback(adFinishedResult);
        showingRewardedVideo = false;
        RequestVideoAd();
    }

    void RequestVideoAd()
    {
        HZIncentivizedAd.Fetch();
    }

    void RequestInterstitial(string adTag)
    {
        // "all" fetches both tags this class shows, after-level and into-view.
        if (adTag == "all")
        {
            HZInterstitialAd.Fetch("after-level");
            HZInterstitialAd.Fetch("into-view");
        }
        else
        {
            HZInterstitialAd.Fetch(adTag);
        }
    }

    void MuteSound()
    {
        // Mute goes through GameManager's temporary mute, leaving the player's own sound setting
        // alone.
        GameManager.Instance.TemporarySetSoundMute(true);
    }

    void UnMuteSound()
    {
        GameManager.Instance.TemporarySetSoundMute(false);
    }

}
