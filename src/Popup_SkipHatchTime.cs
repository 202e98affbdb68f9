using UnityEngine;
using DatabasePrototype;

/// <summary>
/// Lets the player shorten an egg's hatch timer with diamonds or a rewarded video.
/// </summary>
public class Popup_SkipHatchTime : Popup {

	public TMPro.TextMeshProUGUI timeLabel;
	public TMPro.TextMeshProUGUI diamondSkipLabel;
	public TMPro.TextMeshProUGUI diamondSkipCostLabel;
	public TMPro.TextMeshProUGUI adSkipLabel;
	public GameObject adRoot;
	public GameObject noAdRoot;

	private float adPollTimer;
	private double lastSecondsLeft;
	private MonetizationManager.EggSlot selectedEgg;
	private bool movingOut;

	public override void Setup () {
		base.Setup ();

		selectedEgg = MonetizationManager.Instance.GetSelectedEgg();

		CheckAdAvailable();
		adSkipLabel.text = Language.Get ("POPUP_BUYEGG_TIME").Replace ("<AMOUNT>", "-" + MonetizationManager.Instance.eggVideoSkipTime.ToString());
		diamondSkipLabel.text = Language.Get ("POPUP_BUYEGG_TIME").Replace ("<AMOUNT>", "-" + MonetizationManager.Instance.eggDiamondSkipTime.ToString());
		diamondSkipCostLabel.text = MonetizationManager.Instance.diamondSkipCost.ToString ();
		// Ad availability is polled once a second, not every frame.
		adPollTimer = 1.0f;
		movingOut = false;
	}
	
	public override void Tick () {
		base.Tick ();

		adPollTimer -= Time.deltaTime;
		if (adPollTimer <= 0f)
		{
			CheckAdAvailable();
			adPollTimer = 1.0f;
		}

		System.TimeSpan timeToHatch = MonetizationManager.Instance.GetTimeToHatch(selectedEgg);
		// The label is rebuilt only when the rounded second changes.
		bool timeChanged = Mathf.RoundToInt((float)lastSecondsLeft) != Mathf.RoundToInt((float)timeToHatch.TotalSeconds);
		if (timeChanged)
		{
			string minutes;
			string seconds;
			// Whole minutes include the hours: 1h05m30s shows 65:30.
			if (timeToHatch.TotalMinutes >= 10)
			{
				minutes = Mathf.FloorToInt((float)timeToHatch.TotalMinutes).ToString();
			}
			else
			{
				minutes = "0" + Mathf.FloorToInt(timeToHatch.Minutes).ToString();
			}
			if (timeToHatch.Seconds >= 10)
			{
				seconds = timeToHatch.Seconds.ToString();
			}
			else
			{
				seconds = "0" + timeToHatch.Seconds.ToString();
			}
			timeLabel.text = minutes + ":" + seconds;
			lastSecondsLeft = timeToHatch.TotalSeconds;
		}

		// movingOut stops a repeated close while the popup leaves after the timer hits zero.
		if (timeToHatch.TotalSeconds <= 0 && !movingOut)
		{
			OnClickClose();
		}

		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}

	private void CheckAdAvailable ()
	{
		bool available = AdManager.Instance.IsRewardedVideoAvailable();
		adRoot.SetActive(available);
		noAdRoot.SetActive(!available);
	}

	public void OnClickDiamonds ()
	{
		// On failure the diamond shop replaces this popup, which is queued to come back after it.
		if (!GameManager.Instance.ChangeDiamonds(-MonetizationManager.Instance.diamondSkipCost, true))
		{
            PopOut();
			UIManager.Instance.PopIn("POPUP_BUYDIAMONDS", false);
			UIManager.Instance.PopIn("POPUP_SKIPHATCHTIMES", true);
		}
		else
		{
			MonetizationManager.Instance.SkippedWaitTime(selectedEgg, MonetizationManager.Instance.eggDiamondSkipTime);
		}
	}

	public void AdFinished (AdManager.AdResult result)
	{
		if (result == AdManager.AdResult.success)
		{
			// The time is skipped only for a successful ad result.
			MonetizationManager.Instance.SkippedWaitTime(selectedEgg, MonetizationManager.Instance.eggVideoSkipTime);
		}
	}
	
	public void OnClickAd ()
	{
		AdManager.Instance.ShowRewardedVideo(AdFinished);
	}

	public void OnClickClose()
	{
		movingOut = true;
		UIManager.Instance.PushIn("MENU_MAINSCREEN");
		PopOut();
	}
}
