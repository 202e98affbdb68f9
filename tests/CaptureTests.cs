/*
 * Tests the capture and sharing flows: the new-highscore and new-character popups render the
 * capture camera into a PNG and pass it to the share sheet, and the GIF popup saves a round's
 * recording, uploads it and shares the returned link. Each test begins with Launch, which replaces
 * the recorder and uploader singletons and clears the share, analytics, audio and saved-preference
 * state before booting the game, so results from one test never reach another. Popups are opened
 * through Open, and outcomes are read from Sharing.lastShown, the file at Png, the analytics event
 * list and the capture cameras. Several checks show that a tap writes its file at once but the
 * share only goes out after a further Example.Frame, so the order of taps and frame steps is part
 * of what is tested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DarkTonic.MasterAudio;
using KHD;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class CaptureTests
{
    /// <summary>
    /// The expected link depends only on the saved file's bytes: SHA-256 of the GIF, with its first
    /// 8 bytes written as 16 lowercase hex characters after the fixed prefix. Identical content
    /// therefore gives an identical link. It can only be read once the GIF exists, because
    /// File.ReadAllBytes throws on a missing file.
    /// </summary>
    static string GifUrl => "https://giphy.com/gifs/" + Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(Recorder.Instance.savedPath)), 0, 8);
    /// <summary>
    /// Tests delete this file before a tap and check afterwards whether it exists, to tell whether
    /// that tap rendered a new image.
    /// </summary>
    static string Png => Application.persistentDataPath + "/FluffyJump.png";
    /// <summary>
    /// Looked up on every read, so it always returns the CaptureState of the current launch.
    /// </summary>
    static CaptureState Capture => UnityEngine.Object.FindObjectOfType<CaptureState>();
    static int Share => LayerMask.NameToLayer("Share");

    /// <summary>
    /// The singletons and recorded lists are reset before Example.Launch, so anything the launch
    /// itself logs or plays stays in the fresh lists. Clearing PlayerPrefs makes every test start
    /// as a first run.
    /// </summary>
    static void Launch()
    {
        Recorder.Instance = new Recorder();
        GIPHYManager.Instance = new GIPHYManager();
        Sharing.lastShown = null;
        FlurryAnalytics.Instance.events.Clear();
        MasterAudio.played.Clear();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Example.Launch();
    }

    static T Open<T>(string id) where T : Popup
    {
        // If no registered popup has this id, Find returns null and reading .popup throws. A wrong
        // T makes the cast throw instead. The instance is taken before PopIn so the caller holds
        // the popup that is about to be shown.
        T popup = (T)UIManager.Instance.popups.Find(p => p.popupID == id).popup;
        UIManager.Instance.PopIn(id, false);
        return popup;
    }

    static Popup_ShareGif SavedGif()
    {
        Popup_ShareGif popup = Open<Popup_ShareGif>("POPUP_SHAREGIF");
        // Advances the game, with 1 second as the time argument, until the recorder reports the
        // GIF saved.
        Example.Run(1f, () => Recorder.Instance.IsAlreadySaved());
        // This extra frame lets a later tap count.
        // GifTapsAreIgnoredWhileSavingAndForTwoTicksAfterTheSave shows that taps right after the
        // save are dropped.
        Example.Frame();
        return popup;
    }

    // Graphic control blocks, one per frame of the saved GIF.
    static int GifFrames()
    {
        byte[] gif = File.ReadAllBytes(Recorder.Instance.savedPath);
        // A GIF graphic control extension starts with the introducer 0x21, then the label 0xF9,
        // then the block size 4. The range ends at Length - 2 so that gif[i + 2] stays inside the
        // array.
        return Enumerable.Range(0, gif.Length - 2).Count(i => gif[i] == 0x21 && gif[i + 1] == 0xF9 && gif[i + 2] == 4);
    }

    /// <summary>
    /// Used to check that a share is logged exactly once, and that a closed share sheet adds
    /// nothing.
    /// </summary>
    static int Logged(string name) => FlurryAnalytics.Instance.events.Count(e => e.name == name);

    /// <summary>
    /// The share sheet reports CLOSED only while share runs. The finally restores COMPLETED even
    /// when an assertion inside throws, so later steps still see completed shares.
    /// </summary>
    static void Closed(Action share)
    {
        Sharing.result = eShareResult.CLOSED;
        try { share(); } finally { Sharing.result = eShareResult.COMPLETED; }
    }

    /// <summary>
    /// Attached to a camera, it records one line per render: the caller's state string, the target
    /// texture width (empty when there is none) and the viewport width. For example, "True False
    /// 700 1" means the first flag is on, the second is off, the target is 700 px wide and the
    /// viewport covers the full width.
    /// </summary>
    class RenderProbe : MonoBehaviour
    {
        public Func<string> see;
        public List<string> seen = new List<string>();
        void OnPreRender() => seen.Add(see() + " " + GetComponent<Camera>().targetTexture?.width + " " + GetComponent<Camera>().rect.width);
    }

    [Fact]
    public void NewHighscorePopupSharesA700PngOfTheCaptureWithTheScore()
    {
        Launch();
        Example.Round(3);
        int score = GameManager.Instance.GetHighscore();
        Popup_NewHighscore popup = Open<Popup_NewHighscore>("POPUP_NEWHIGHSCORE");
        Assert.Equal(score.ToString(), popup.highscoreLabel.text);
        Assert.Equal("<size=+200>" + score + "</size>\nNew highscore!", popup.highscoreText.text);
        Assert.Contains("sfx_confetti", MasterAudio.played);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<PoolObject>(), p => p.name.StartsWith("Particle_ConfettiPopup"));
        Assert.True(Capture.captureCamera.enabled && Capture.highscoreRoot.activeSelf);
        // The frame's target texture takes the screen height.
        Assert.Equal(Screen.height, popup.frame.target.texture.height);
        Assert.Same(Example.CameraAim.cam, popup.frame.grabCamera);
        File.Delete(Png);
        Example.Tap(popup.OnClickShare);
        // The tap writes the PNG at once, but the share sheet only opens on the next frame.
        Assert.Null(Sharing.lastShown);
        byte[] png = File.ReadAllBytes(Png);
        // Bytes 16–23 of a PNG are the IHDR width and height as big-endian 32-bit values. Here
        // 0,0,2,188 gives 2 × 256 + 188 = 700 for each.
        Assert.Equal(new byte[] { 0, 0, 2, 188, 0, 0, 2, 188 }, png.Skip(16).Take(8));
        Example.Frame();
        Assert.Equal("I jumped " + score + " platforms! Can you beat that?", Sharing.lastShown.Text);
        Assert.Equal(Png, Sharing.lastShown.ImagePath);
        Assert.Equal(1, Logged("Shared Highscore"));
    }

    [Fact]
    public void TheHighscoreSnapshotRendersFullFrameWithTheLogoAndWithoutTheShareLabel()
    {
        Launch();
        Popup_NewHighscore popup = Open<Popup_NewHighscore>("POPUP_NEWHIGHSCORE");
        Camera camera = Capture.captureCamera;
        Rect square = camera.pixelRect;
        Assert.Equal(703f, square.width, 2);
        // The capture square is 703 px wide and centred: its x plus half its width equals half the
        // screen width.
        Assert.Equal(Screen.width * 0.5f, square.x + square.width * 0.5f, 2);
        RenderProbe probe = camera.gameObject.AddComponent<RenderProbe>();
        probe.see = () => popup.logo.activeSelf + " " + popup.shareLabel.activeSelf;
        Example.Tap(popup.OnClickShare);
        // During the render the logo is shown and the share label hidden, the camera draws into a
        // 700-px texture, and its viewport covers the whole target. After the tap both objects and
        // the pixel rect go back to how they were.
        Assert.Equal("True False 700 1", probe.seen[0]);
        Assert.False(popup.logo.activeSelf);
        Assert.True(popup.shareLabel.activeSelf);
        Assert.Equal(square.y, camera.pixelRect.y, 2);
        Assert.Equal(square.width, camera.pixelRect.width, 2);
    }

    [Fact]
    public void ASecondHighscoreTapSharesAtOnceWithoutRenderingAndClosingTurnsTheCaptureOff()
    {
        Launch();
        Popup_NewHighscore popup = Open<Popup_NewHighscore>("POPUP_NEWHIGHSCORE");
        Example.Tap(popup.OnClickShare);
        Example.Frame();
        File.Delete(Png);
        Sharing.lastShown = null;
        // A second tap reuses the image from the first: it shares without writing a new PNG. The
        // closed sheet leaves the analytics count at 1.
        Closed(popup.OnClickShare);
        Assert.NotNull(Sharing.lastShown);
        Assert.False(File.Exists(Png));
        Assert.Equal(1, Logged("Shared Highscore"));
        Example.Tap(popup.OnClickClose);
        // Closing turns the capture off and releases the badge and logo sprites.
        Assert.False(Capture.captureCamera.enabled || Capture.highscoreRoot.activeSelf);
        Assert.Null(Capture.badge.sprite);
        Assert.All(Capture.logoSprites, logo => Assert.Null(logo.sprite));
        Open<Popup_NewHighscore>("POPUP_NEWHIGHSCORE");
        Example.Tap(popup.OnClickShare);
        // Reopening after a close renders again on the next tap.
        Assert.True(File.Exists(Png));
        // Closed before its share went out: the next popup shares nothing untapped.
        popup.OnClickClose();
        Sharing.lastShown = null;
        Open<Popup_NewHighscore>("POPUP_NEWHIGHSCORE");
        // Gives any leftover pending share time to fire. None may.
        Example.Run(0.1f);
        Assert.Null(Sharing.lastShown);
    }

    [Fact]
    public void CaptureStateShowsTheChineseLogoAndTurnsTheGifCameraOnAndOff()
    {
        Launch();
        CaptureState capture = Capture;
        // Awake gives the capture camera a square of 1000 px at width 1536, and the GIF camera the screen.
        Assert.Equal((703f, 1080f), (capture.captureCamera.pixelRect.width, capture.gifCaptureCamera.pixelRect.width));
        Language.SwitchLanguage(LanguageCode.ZH);
        // The language is switched only for SetState and restored in finally, so later tests run
        // in English.
        try { capture.SetState(CaptureState.State.gifPalette); } finally { Language.SwitchLanguage(LanguageCode.EN); }
        Assert.True(capture.gifCaptureCamera.enabled && capture.gifRoot.activeSelf && capture.gifPaletteRoot.activeSelf);
        Assert.False(capture.captureCamera.enabled || capture.highscoreRoot.activeSelf || capture.characterRoot.activeSelf);
        // Every logo image must hold the same sprite object that Resources.Load returns for the
        // Chinese logo.
        Assert.All(capture.logoSprites, logo => Assert.Same(Resources.Load("UI/fluffylogo_zh", typeof(Sprite)), logo.sprite));
        Assert.Equal("Badge_GooglePlay", capture.badge.sprite.name);
        capture.DisableGifCamera();
        Assert.False(capture.gifCaptureCamera.enabled || capture.gifRoot.activeSelf || capture.gifPaletteRoot.activeSelf);
        // With false, the GIF camera and its root come back but the palette root stays off.
        capture.EnableGifCamera(false);
        Assert.True(capture.gifCaptureCamera.enabled && capture.gifRoot.activeSelf && !capture.gifPaletteRoot.activeSelf);
        Assert.Same(capture.gifCaptureCamera, capture.GetCaptureCamera(true));
    }

    [Fact]
    public void ShareCharacterPopupSharesTheUnlockedCharacterOnItsBackground()
    {
        Launch();
        GameManager.Instance.UnlockCharacter("CHARACTER_FISH", false);
        Popup_ShareCharacter popup = Open<Popup_ShareCharacter>("POPUP_SHARECHARACTER");
        Assert.Equal("Fish", popup.nameLabel.text);
        Transform icon = popup.iconRoot.GetChild(0);
        Assert.Equal("Icon_Ocean(Clone)", icon.name);
        // The icon is put on the Share layer, so the capture camera can draw it.
        Assert.Equal(Share, icon.gameObject.layer);
        Assert.True(Capture.captureCamera.enabled && Capture.characterRoot.activeSelf);
        // The character model is only created on the next frame.
        Example.Frame();
        Transform model = popup.characterRoot.GetChild(0);
        Assert.Equal("Fish(Clone)", model.name);
        Assert.Equal(440f, model.localScale.x);
        // Every descendant, inactive ones included, must be on the Share layer, otherwise the
        // capture would leave parts of the model out.
        Assert.All(model.GetComponentsInChildren<Transform>(true), t => Assert.Equal(Share, t.gameObject.layer));
        Example.Tap(popup.OnClickShare);
        // The flash starts on the frame after the tap, the same frame in which the share goes out.
        Assert.False(popup.cameraFlash.GetBool("Flash"));
        Example.Frame();
        Assert.True(popup.cameraFlash.GetBool("Flash"));
        Assert.Equal("Look at my new character!", Sharing.lastShown.Text);
        Assert.Equal(Png, Sharing.lastShown.ImagePath);
        // Single throws unless exactly one "Shared Character" event was logged.
        Assert.Equal("CHARACTER_FISH", FlurryAnalytics.Instance.events.Single(e => e.name == "Shared Character").parameters["Character"]);
        Example.Tap(popup.OnClickClose);
        // Unity's overloaded == reports destroyed objects as null, so this checks that closing
        // destroyed both clones.
        Assert.True(model == null && icon == null);
        Assert.False(Capture.captureCamera.enabled || Capture.characterRoot.activeSelf);
    }

    [Fact]
    public void EveryShareCharacterTapRendersWithTheLogoAndAClosedSheetIsNotCounted()
    {
        Launch();
        Popup_ShareCharacter popup = Open<Popup_ShareCharacter>("POPUP_SHARECHARACTER");
        RenderProbe probe = Capture.captureCamera.gameObject.AddComponent<RenderProbe>();
        probe.see = () => popup.logo.activeSelf + " " + popup.titleLabel.activeSelf;
        Example.Tap(popup.OnClickShare);
        Example.Frame();
        File.Delete(Png);
        probe.seen.Clear();
        // Unlike the highscore popup, every tap on this popup renders again, even after an earlier
        // share. The closed sheet is still not counted.
        Closed(() => { Example.Tap(popup.OnClickShare); Example.Frame(); });
        Assert.True(File.Exists(Png));
        Assert.Equal("True False 700 1", probe.seen[0]);
        Assert.False(popup.logo.activeSelf);
        Assert.Equal(1, Logged("Shared Character"));
    }

    [Fact]
    public void ShareGifPopupSavesTheRecordingPlaysItAndSharesTheUploadedLink()
    {
        Launch();
        // The second round is played after a 10-point one, so the preview can only match the GIF
        // if the earlier round's frames are left out.
        Example.Round(10);
        Example.PlayAgain();
        Example.Round(0);
        Popup_ShareGif popup = SavedGif();
        // The preview loops this round's frames alone, as many as the GIF holds.
        RawImage preview = Capture.gifCaptureCamera.GetComponent<ShareGifPlayback>().image;
        var shown = new HashSet<Texture>();
        // Collects every distinct texture the preview shows over 3 seconds of play. Their number
        // must equal the GIF's frame count.
        Example.Run(3f, null, () => shown.Add(preview.texture));
        Assert.Equal(GifFrames(), shown.Count);
        Assert.False(popup.loadingAnimator.GetBool("Active"));
        Example.Tap(popup.OnClickShare);
        // Right after the tap the progress bar is half full and the uploading animation is on. The
        // link is only shared on the following frame.
        Assert.Equal(0.5f, popup.uploadProgressBar.fillAmount);
        Assert.True(popup.giphyAnimator.GetBool("Uploading"));
        Assert.Null(Sharing.lastShown);
        Example.Frame();
        Assert.Equal(Recorder.Instance.savedPath, GIPHYManager.Instance.uploadedPath);
        Assert.Equal(GifUrl, Sharing.lastShown.URL);
        Assert.Equal(1, Logged("Shared Gif"));
    }

    [Fact]
    public void ARoundRecordsUntilTheFallAndItsGifIsSavedUploadedByContentAndShared()
    {
        Launch();
        Player player = GameManager.Instance.renderInfo.player;
        // The first jump starts recording and turns on the GIF camera.
        Example.Tap(Example.UI.GetActiveMenu().menu.GetComponent<Menu_PlayScreen>().OnClickJump);
        Assert.Equal(RecorderState.Recording, Recorder.Instance.State);
        Assert.True(Capture.gifCaptureCamera.enabled);
        int recording = 0;
        Example.Run(60f, () => GameplayManager.Instance.GetState() == GameplayState.endSession, () =>
        {
            recording += Recorder.Instance.State == RecorderState.Recording ? 1 : 0;
            // Sends a tap whenever the player stands, so the round only ends on a miss. Each tick
            // with the recorder in Recording is counted.
            if (!player.isInAir) Input.SetTouches(new Touch { phase = TouchPhase.Ended });
        });
        Assert.Equal(RecorderState.Paused, Recorder.Instance.State);
        Assert.False(Capture.gifCaptureCamera.enabled);
        Popup_ShareGif popup = SavedGif();
        // Every GIF file starts with the ASCII signature GIF89a or GIF87a.
        Assert.Equal("GIF89a", Encoding.ASCII.GetString(File.ReadAllBytes(Recorder.Instance.savedPath), 0, 6));
        // A frame every 4 host frames (15 a second), the last 45 kept.
        Assert.Equal(Math.Min(45, recording / 4), GifFrames());
        Example.Tap(popup.OnClickShare);
        Example.Frame();
        Assert.Equal(GifUrl, Sharing.lastShown.URL);
    }

    [Fact]
    public void GifDotsStayEmptyWhilePreProcessingThenFillWithTheSaveProgress()
    {
        Launch();
        Popup_ShareGif popup = Open<Popup_ShareGif>("POPUP_SHAREGIF");
        Image[] dots = popup.transform.FindChild("Dots").GetComponentsInChildren<Image>();
        // There are 25 dots, so a progress of 0.5 covers 12.5 of them: 12 full dots, a half dot at
        // index 12 and empty dots after it.
        Assert.Equal(25, dots.Length);
        Example.Frame();
        // One frame in, the recorder is still preparing, and no dot fills yet.
        Assert.All(dots, dot => Assert.Equal(0f, dot.fillAmount));
        Example.Run(1f, () => Recorder.Instance.GetProgress() >= 0.5f);
        Assert.Equal(12, dots.Count(dot => dot.fillAmount == 1f));
        Assert.Equal(new[] { 1f, 0.5f, 0f }, dots.Skip(11).Take(3).Select(dot => dot.fillAmount));
        Assert.True(popup.loadingAnimator.GetBool("Active"));
    }

    [Fact]
    public void GifTapsAreIgnoredWhileSavingAndForTwoTicksAfterTheSave()
    {
        Launch();
        Popup_ShareGif popup = Open<Popup_ShareGif>("POPUP_SHAREGIF");
        // A tap is sent on every tick of the save. None of them may start an upload.
        Example.Run(1f, () => Recorder.Instance.IsAlreadySaved(), popup.OnClickShare);
        // The first tap after the save is still ignored. Only the second one uploads the saved
        // file.
        Example.Tap(popup.OnClickShare);
        Assert.Null(GIPHYManager.Instance.uploadedPath);
        Example.Tap(popup.OnClickShare);
        Assert.Equal(Recorder.Instance.savedPath, GIPHYManager.Instance.uploadedPath);
    }

    [Fact]
    public void AFailedGifUploadIsRetriedAndOnlyASuccessfulOneIsShared()
    {
        Launch();
        Popup_ShareGif popup = SavedGif();
        GIPHYManager.failUploads = true;
        // failUploads is static, so it is reset in finally to keep a failing step from leaving
        // uploads broken for later tests.
        try { Example.Tap(popup.OnClickShare); Example.Frame(); } finally { GIPHYManager.failUploads = false; }
        Assert.True(popup.giphyAnimator.GetBool("Failed"));
        Assert.Null(Sharing.lastShown);
        // A new tap after a failure clears the failed state and uploads again. The link is shared
        // on the next frame.
        Example.Tap(popup.OnClickShare);
        Assert.False(popup.giphyAnimator.GetBool("Failed"));
        Example.Frame();
        Assert.Equal(GifUrl, Sharing.lastShown.URL);
    }

    [Fact]
    public void ReopeningAfterASharedGifSharesTheSameLinkWithoutSavingOrUploading()
    {
        Launch();
        Popup_ShareGif popup = SavedGif();
        Example.Tap(popup.OnClickShare);
        Example.Frame();
        Example.Tap(popup.OnClickClose);
        // Clearing uploadedPath and lastShown shows whether reopening the popup uploads or shares
        // anything by itself.
        GIPHYManager.Instance.uploadedPath = null;
        Sharing.lastShown = null;
        Open<Popup_ShareGif>("POPUP_SHAREGIF");
        // The recorder stays in None, so reopening neither records nor saves again.
        Assert.Equal(RecorderState.None, Recorder.Instance.State);
        popup.OnClickShare();
        Assert.Equal(GifUrl, Sharing.lastShown.URL);
        Assert.Null(GIPHYManager.Instance.uploadedPath);
        // Sharing the same link a second time is still logged as a new share.
        Assert.Equal(2, Logged("Shared Gif"));
    }
}
