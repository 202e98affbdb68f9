using UnityEngine;
using System.IO;
using DatabasePrototype;
using VoxelBusters.NativePlugins;

/// <summary>
/// Celebrates a new high score and shares a 700x700 PNG snapshot of the capture camera with the
/// score shown on it.
/// </summary>
public class Popup_NewHighscore : Popup {

	public TMPro.TextMeshProUGUI highscoreText;
	public TMPro.TextMeshProUGUI highscoreLabel;
	public GrabFrame frame;
	public GameObject logo;
	public GameObject shareLabel;
	public Transform animationRoot;

	private CaptureState captureState;
	private string filename;
	
	private eShareOptions[] m_excludedOptions = new eShareOptions[0];

	private int shareFrameSkip;
	private bool rendered;

    private void OnDisable()
    {
		if (captureState)
		{
			captureState.SetState(CaptureState.State.disabled);
		}
    }

    public override void Initialize () {
		base.Initialize();

		captureState = (CaptureState)(GameObject.FindObjectOfType(typeof(CaptureState)));
		
		filename = Application.persistentDataPath + "/FluffyJump.png";
	}
	
	public override void Setup () {
		base.Setup ();

		rendered = false;
		shareFrameSkip = 0;

		// The capture square scales with screen width: on a 768-wide screen screenScale is 0.5, so
		// the square is 500 px and sits 105 px above centre.
		float screenScale = Screen.width / 1536.0f; //1536 is what the capture assets are originally intended for.
		int squareSize = Mathf.RoundToInt(1000 * screenScale);
		captureState.SetState(CaptureState.State.highscore, new Rect(Screen.width*0.5f - squareSize * 0.5f, Screen.height * 0.5f - squareSize * 0.5f - (210 * screenScale) , squareSize, squareSize));

		frame.Setup();

		int highscore = GameManager.Instance.GetHighscore();
		highscoreText.text = "<size=+200>" + highscore + "</size>\n" + Language.Get ("POPUP_NEWHIGHSCORE_TITLE");
		highscoreLabel.text = highscore.ToString();
		logo.SetActive(false);
		shareLabel.SetActive(true);
		
		PoolObject particles = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_ConfettiPopup", null, new Vector3(0f, -0.1f, 0f));
		DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_confetti");
		particles.transform.localScale = Vector3.one;
	}
	
	public override void Tick () {
		base.Tick ();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}

	public override void LateTick()
	{
		base.LateTick();
		animationRoot.localScale = transform.localScale;
		
		// Share waits one LateTick after the screenshot: set to 2, it drops to 1 on the next frame
		// and shares on the one after.
		if (shareFrameSkip > 0)
		{
			if (shareFrameSkip == 2)
			{
				shareFrameSkip--;
			}
			else
			{
				Share();
				shareFrameSkip = 0;
			}
		}
	}

	public void OnClickClose ()
	{
		PopOut();
	}

	public void OnClickShare()
	{
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);

		// Once a share has run, later taps reuse the saved PNG instead of rendering again.
		if (!rendered)
		{
			Camera captureCamera = captureState.GetCaptureCamera();
			Rect originalRect = captureCamera.pixelRect;
			// The logo shows and the share label hides only while the snapshot renders, so the
			// saved image differs from the on-screen popup.
			logo.SetActive(true);
			shareLabel.SetActive(false);
			captureCamera.rect = new Rect(0,0,1,1);
			TakeScreenshot();
			logo.SetActive(false);
			shareLabel.SetActive(true);
			// The full-screen viewport is set only for the render; the pixel rect saved before it
			// is put back.
			captureCamera.pixelRect = originalRect;
			
			shareFrameSkip = 2;
		}
		else
		{
			Share();
		}
	}

	private void Share()
	{
        // Marked before the sheet opens, so a cancelled share still skips the re-render next time.
        rendered = true;

		ShareSheet _shareSheet			= new ShareSheet();
		_shareSheet.Text				= Language.Get("SHARE_HIGHSCORE").Replace("<HIGHSCORE>", GameManager.Instance.GetHighscore().ToString());
        _shareSheet.ExcludedShareOptions = m_excludedOptions;
		_shareSheet.AttachImageAtPath(filename);
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}

	private void FinishedSharing(eShareResult _result)
	{
		// Analytics count every result except CLOSED.
		if (_result != eShareResult.CLOSED)
		{
			AnalyticsManager.Instance.SharedHighscore();
		}
	}

	private void TakeScreenshot()
	{
		Camera captureCamera = captureState.GetCaptureCamera();

		int size = 700;
		RenderTexture tempTexture = new RenderTexture(size, size, 24);
		captureCamera.targetTexture = tempTexture;
		Texture2D finalTexture = new Texture2D(size, size, TextureFormat.RGB24, false);
		captureCamera.Render();
		// ReadPixels reads from the active render texture, so it must be set after Render and
		// cleared afterwards.
		RenderTexture.active = tempTexture;
		finalTexture.ReadPixels(new Rect(0, 0, size, size), 0, 0);
		
		captureCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(tempTexture);
		
		byte[] bytes = finalTexture.EncodeToPNG();
		Destroy(finalTexture);
		// Overwrites the same file each time; the share character popup writes to the same path.
		File.WriteAllBytes(filename, bytes);
	}
}
