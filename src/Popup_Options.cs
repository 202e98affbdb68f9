using UnityEngine;
using UnityEngine.UI;
using DatabasePrototype;

/// <summary>
/// Options popup that toggles sound, music, power saving and social login, and opens related
/// popups.
/// </summary>
public class Popup_Options : Popup {

	public GameObject debugSettingsButton;
	public Image audioMuteIcon;
	public Image musicMuteIcon;
	public Image conserveEnergyIcon;
	public Image facebookLogOutIcon;

	public override void Initialize () {
		base.Initialize();

		// Assigning rather than adding means only the latest Initialize keeps the login callback.
		FacebookManager.Instance.onLoggedIn = LoggedIn;
	}
	
	public override void Setup () {
		base.Setup ();

		// An enabled mute icon means muted; the conserve icon is the inverse, shown when saving is
		// off.
		audioMuteIcon.enabled = GameManager.Instance.audioMuted;
		musicMuteIcon.enabled = GameManager.Instance.musicMuted;
		conserveEnergyIcon.enabled = !GameManager.Instance.conserveEnergy;
		facebookLogOutIcon.enabled = FacebookManager.Instance.IsLoggedIn();
		debugSettingsButton.SetActive(DebugManager.Instance.enableDebugMode);
	}
	
	public override void Tick () {
		base.Tick ();
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}
	
	public void OnClickAudio () {
		// The flag is read from the icon before it flips, so the saved state and the icon stay
		// equal.
		GameManager.Instance.audioMuted = !audioMuteIcon.enabled;
		audioMuteIcon.enabled = !audioMuteIcon.enabled;
	}
	
	public void OnClickMusic () {
		GameManager.Instance.musicMuted = !musicMuteIcon.enabled;
		musicMuteIcon.enabled = !musicMuteIcon.enabled;
	}

	public void OnClickConserve ()
	{
		conserveEnergyIcon.enabled = !conserveEnergyIcon.enabled;
		// Power saving also turns bloom off, and both flags follow the icon after it flips.
		GameManager.Instance.conserveEnergy = GameManager.Instance.disableBloom = !conserveEnergyIcon.enabled;
	}
	
	public void OnClickFacebook () {
		if (!FacebookManager.Instance.IsLoggedIn())
		{
			// The logout icon turns on later through LoggedIn, only when login succeeds.
			FacebookManager.Instance.Login();
		}
		else
		{
			FacebookManager.Instance.LogOut();
			facebookLogOutIcon.enabled = false;
		}
	}

	public void OnClickFollowUs()
	{
		// Each sub-popup opens with the options popup pushed back in after it, with the second
		// argument true.
		UIManager.Instance.PopIn("POPUP_FOLLOWUS", false);
		UIManager.Instance.PopIn("POPUP_OPTIONS", true);
	}

	public void OnClickInviteFriends()
	{
		UIManager.Instance.PopIn("POPUP_INVITEFRIENDS", false);
		UIManager.Instance.PopIn("POPUP_OPTIONS", true);
	}

	public void OnClickCredits()
	{
		UIManager.Instance.PopIn("POPUP_CREDITS", false);
		UIManager.Instance.PopIn("POPUP_OPTIONS", true);
	}

	public void OnClickLanguage()
	{
        UIManager.Instance.PopIn("POPUP_LANGUAGE", false);
		UIManager.Instance.PopIn("POPUP_OPTIONS", true);
	}
	
	public void OnClickMoreGames()
	{
        AdManager.Instance.ShowNoodleNewsMoreGames();
	}
	
		public void OnClickDebugSettings()
	{
		UIManager.Instance.PopIn("POPUP_DEBUGSETTINGS", false);
		UIManager.Instance.PopIn("POPUP_OPTIONS", true);
	}

	public void OnClickClose ()
	{
		PopOut();
	}

	private void LoggedIn()
	{
		facebookLogOutIcon.enabled = true;
	}
}
