using UnityEngine;
using System.IO;
using DatabasePrototype;
using VoxelBusters.NativePlugins;

/// <summary>
/// Shares a snapshot of the chosen character over its background icon.
/// </summary>
public class Popup_ShareCharacter : Popup {
	
	public Transform characterRoot;
	public Transform animationRoot;
	public Transform iconRoot;
    public Animator cameraFlash;
	public TMPro.TextMeshProUGUI nameLabel;
    public GameObject titleLabel;
    public GameObject logo;
	private ResourceManager.ResourceObject characterResource;
	private GameObject characterInstance;
	private GameObject characterBackground;

	private CaptureState captureState;
	private string filename;

	private eShareOptions[] m_excludedOptions = new eShareOptions[0];

	private int shareFrameSkip;

    private void OnDisable()
    {
		if (captureState)
		{
			captureState.SetState(CaptureState.State.disabled);
		}
		Destroy(characterBackground);
		// The loaded resource is handed back only when the load callback has run; a load still
		// pending at disable is not reset.
		if (characterInstance)
		{
			ResourceManager.Instance.ResetResource (characterResource);
			characterResource = null;
		}
    }

    public override void Initialize () {
		base.Initialize();

		captureState = (CaptureState)(GameObject.FindObjectOfType(typeof(CaptureState)));

		filename = Application.persistentDataPath + "/FluffyJump.png";
	}

	public override void LateTick()
	{
		base.LateTick();
		animationRoot.localScale = transform.localScale;

		if (shareFrameSkip > 0)
		{
			if (shareFrameSkip == 2)
			{
				shareFrameSkip--;
			}
			else
			{
				Share();
				cameraFlash.SetTrigger("Flash");
				shareFrameSkip = 0;
			}
		}
	}
	
	public override void Tick () {
		base.Tick ();
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}

	private void Share()
	{
		ShareSheet _shareSheet			= new ShareSheet();
		_shareSheet.Text				= Language.Get("SHARE_CHARACTER");
        _shareSheet.ExcludedShareOptions = m_excludedOptions;
		_shareSheet.AttachImageAtPath(filename);
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}

	private void FinishedSharing(eShareResult _result)
	{
		if (_result != eShareResult.CLOSED)
		{
			AnalyticsManager.Instance.SharedCharacter(GameManager.Instance.GetSharedCharacter().id);
		}
	}

	public override void Setup () {
		base.Setup ();

		// Change capture camera state
		float screenScale = Screen.width / 1536.0f; //1536 is what the capture assets are originally intended for.
		int squareSize = Mathf.RoundToInt(1000 * screenScale);
		// Same scaling as the high score capture but centred vertically with no offset: at width
		// 1536 the square is 1000 px.
		captureState.SetState(CaptureState.State.character, new Rect(Screen.width*0.5f - squareSize * 0.5f, Screen.height * 0.5f - squareSize * 0.5f, squareSize, squareSize));
		
		// UI
		GameManager.Character sharedCharacter = GameManager.Instance.GetSharedCharacter();
		nameLabel.text = sharedCharacter.name;
		
		// Instantiante character
		ResourceManager.Instance.GetResource("Characters/" + sharedCharacter.asset, characterRoot, 440, Vector3.zero, true, CharacterLoaded);
		
		// Each Setup creates a new background under iconRoot; OnDisable destroys it.
		characterBackground = Instantiate(Resources.Load("Backgrounds/Icon_" + sharedCharacter.background, typeof(GameObject))) as GameObject;
		characterBackground.transform.SetParent(iconRoot);
        // The background and the character go on the Share layer so the capture camera draws them.
        characterBackground.SetLayerRecursively("Share");
		characterBackground.transform.localPosition = Vector3.zero;
		characterBackground.transform.localScale = Vector3.one;
		characterBackground.gameObject.SetActive(true);

        logo.SetActive(false);
        titleLabel.SetActive(true);

		// Clears any share left pending from a previous open.
		shareFrameSkip = 0;
	}

	public void CharacterLoaded (ResourceManager.ResourceObject loadedCharacter)
	{
		characterInstance = loadedCharacter.resource;
		// SetToUILayer is called before the Share layer is applied recursively.
		characterInstance.GetComponent<Character>().SetToUILayer("Popup");
        characterInstance.SetLayerRecursively("Share");

		characterResource = loadedCharacter;
	}

	public void OnClickClose ()
	{
		PopOut();
	}

	public void OnClickShare()
	{
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);

		// Unlike the high score popup, every tap renders the snapshot again.
		Camera captureCamera = captureState.GetCaptureCamera();
		Rect originalRect = captureCamera.pixelRect;
        logo.SetActive(true);
        titleLabel.SetActive(false);
		captureCamera.rect = new Rect(0,0,1,1);
		TakeScreenshot();
        logo.SetActive(false);
        titleLabel.SetActive(true);
		captureCamera.pixelRect = originalRect;

		// The share sheet and camera flash fire two LateTicks later.
		shareFrameSkip = 2;
	}

	private void TakeScreenshot()
	{
		Camera captureCamera = captureState.GetCaptureCamera();

		int size = 700;
		RenderTexture tempTexture = new RenderTexture(size, size, 24);
		captureCamera.targetTexture = tempTexture;
		Texture2D finalTexture = new Texture2D(size, size, TextureFormat.RGB24, false);
		captureCamera.Render();
		RenderTexture.active = tempTexture;
		finalTexture.ReadPixels(new Rect(0, 0, size, size), 0, 0);
		
		captureCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(tempTexture);
		
		byte[] bytes = finalTexture.EncodeToPNG();
		Destroy(finalTexture);
		File.WriteAllBytes(filename, bytes);
	}
}
