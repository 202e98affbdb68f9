using UnityEngine;

/// <summary>
/// Offers the cannon from the play screen: for cannonCoinCost coins it shoots the player up to the
/// cannon's range, and the round goes on from there.
/// </summary>
public class Popup_UseCannon : Popup {

	public TMPro.TextMeshProUGUI rangeLabel;

	public override void Setup () {
		base.Setup ();

		rangeLabel.text = Language.Get ("POPUP_USECANNON_RANGE").Replace ("<AMOUNT>", MonetizationManager.Instance.GetCannon().cannonRange.ToString()).Replace ("<COST>", MonetizationManager.Instance.cannonCoinCost.ToString());
	}

	public override void Tick () {
		base.Tick ();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}

	public void OnClickUse ()
	{
		// Coins have no floor, so they are checked first; too few opens the coin shop with this
		// popup pushed back in.
		if (GameManager.Instance.GetCoins() < MonetizationManager.Instance.cannonCoinCost)
		{
			PopOut();
			UIManager.Instance.PopIn("POPUP_BUYCOINS", false);
			UIManager.Instance.PopIn("POPUP_USECANNON", true);
		}
		else
		{
			GameManager.Instance.ChangeCoins(-MonetizationManager.Instance.cannonCoinCost, true);
			MonetizationManager.Instance.UsedCannon();
			PopOut();
			// Leaves the play screen as its jump does; the flight's rise starts the round.
			HUD.Instance.ShowDailyMission();
			UIManager.Instance.PushOut();
			GameManager.Instance.renderInfo.player.SkipToScore(MonetizationManager.Instance.GetCannon().cannonRange);
		}
	}

	public void OnClickClose ()
	{
		PopOut();
	}
}
