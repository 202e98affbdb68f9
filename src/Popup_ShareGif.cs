using UnityEngine;
using UnityEngine.UI;
using DatabasePrototype;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;

/// <summary>
/// Records a GIF, uploads it to GIPHY and shares the resulting link.
/// </summary>
public class Popup_ShareGif : Popup {
	
	public Animator loadingAnimator;
	public Image dotTemplate;
	public ShareGifPlayback playback;
	public Animator giphyAnimator;
	public TMPro.TextMeshProUGUI shareLabel;
	public Image uploadProgressBar;
	public Transform uploadSpinner;
	public Transform uploadSpinnerScale;

	private eShareOptions[] m_excludedOptions = new eShareOptions[0];
	private List<Image> dots = new List<Image>();

	private int shareFrameSkip;

	private bool saving;
	private string filename;
	private float percentage;
	private bool processing;
	private bool hasUploaded;
	private bool uploading;
	private bool failedUpload;
	
	public override void Initialize () {
		base.Initialize();

		// Recorder and GIPHY callbacks are single assigned delegates, so only this popup receives
		// them.
		Recorder.Instance.OnPreProcessingDone = OnProcessingDone;
		Recorder.Instance.OnFileSaved = OnFileSaved;
		GIPHYManager.Instance.onUploadComplete = OnUploadComplete;

		Transform dotParent = dotTemplate.transform.parent.parent;
		// Builds 25 progress dots from copies of the template's parent, then removes the template
		// so only the copies remain.
		for (int i = 0; i < 25; i++)
		{
			Transform newDot = Object.Instantiate (dotTemplate.transform.parent);
			newDot.SetParent(dotParent);
			newDot.transform.localScale = Vector3.one;
			dots.Add(newDot.FindChild("Fill").GetComponent<Image>());
		}
		Destroy (dotTemplate.transform.parent.gameObject);
	}
	
	public override void Setup () {
		base.Setup ();

		for (int i = 0; i < dots.Count; i++)
		{
			dots[i].fillAmount = 0f;
		}
		
		// A GIF already saved skips saving, and the earlier upload state is kept so it is not
		// uploaded again.
		if (!Recorder.Instance.IsAlreadySaved())
		{
			uploading = false;
			hasUploaded = false;
			Recorder.Instance.Save("FluffyJump");
			processing = true;
			saving = true;
			playback.Setup();
		}
		else
		{
			uploading = false;
			processing = false;
			saving = false;
		}

		shareLabel.text = Language.Get("POPUP_SHAREGIF_SHARE");
		shareFrameSkip = 0;
		giphyAnimator.SetBool ("Active", true);
	}
	
	public override void Tick () {
		base.Tick ();

		if (uploading)
		{
			uploadProgressBar.fillAmount = GIPHYManager.Instance.GetProgress();
		}
		uploadSpinner.localScale = uploadSpinnerScale.localScale;

		if (saving)
		{
			float progress = Recorder.Instance.GetProgress();
			if (processing)
			{
				// While pre-processing, the dots stay empty regardless of recorder progress.
				progress = 0f;
			}
			for (int i = 0; i < dots.Count; i++)
			{
				// The dot fill rises in sequence: at 40% progress, 10 of 25 dots, dots 0 to 9 are
				// full, dot 10 is 0 and the later ones go below 0.
				dots[i].fillAmount = (progress * dots.Count) - i;
			}
		}
		if (loadingAnimator.isInitialized)
		{
			loadingAnimator.SetBool ("Active", saving);
		}

		// Here the countdown only blocks OnClickShare for two ticks after saving; it triggers no
		// share.
		if (shareFrameSkip > 0)
		{
			if (shareFrameSkip == 2)
			{
				shareFrameSkip--;
			}
			else
			{
				shareFrameSkip = 0;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}

	public void OnClickClose ()
	{
		giphyAnimator.SetBool ("Active", false);
		PopOut();
	}
	
	public void OnClickShare()
	{
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);

		// Taps are ignored while saving or uploading, and during the two ticks after the file is
		// saved.
		if (!saving && !uploading && shareFrameSkip == 0)
		{
			// A failed upload is retried; a successful one goes straight to sharing the stored
			// link.
			if (hasUploaded && !failedUpload)
			{
				Share();
			}
			else
			{
				uploading = true;
				giphyAnimator.SetBool("Failed", false);
				giphyAnimator.SetBool("Uploading", uploading);
				GIPHYManager.Instance.uploadGIF(filename);
			}
		}
	}

	private void Share()
	{
		ShareSheet _shareSheet			= new ShareSheet();
		_shareSheet.Text				= Language.Get("SHARE_GENERIC");
        _shareSheet.ExcludedShareOptions = m_excludedOptions;
		// Shares the uploaded URL, not the local file.
		_shareSheet.URL = GIPHYManager.Instance.GetUrl();
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}

	private void OnUploadComplete()
	{
		if (!GIPHYManager.Instance.FailedUpload())
		{
			uploading = false;
			hasUploaded = true;
			failedUpload = false;
			giphyAnimator.SetBool("Uploading", uploading);
			shareLabel.text = Language.Get("POPUP_SHAREGIF_SHARE");
			// A successful upload opens the share sheet at once, with no extra tap.
			Share();
		}
		else
		{
			hasUploaded = false;
			uploading = false;
			failedUpload = true;
			giphyAnimator.SetBool("Failed", true);
		}
	}

	private void FinishedSharing(eShareResult _result)
	{
		if (_result != eShareResult.CLOSED)
		{
			AnalyticsManager.Instance.SharedGif();
		}
	}

	private void OnProcessingDone()
	{
		processing = false;
	}

	private void OnFileSaved (string filepath)
	{
		filename = filepath;
		processing = false;
		saving = false;
		shareFrameSkip = 2;
	}
}
