using UnityEngine;

/// <summary>
/// Buys an egg into the selected slot: a regular one for coins or a golden one for diamonds.
/// </summary>
public class Popup_BuyEgg : Popup {

	public override void Tick () {
		base.Tick ();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickClose();
		}
	}

	public void OnClickRegular ()
	{
		// Coins have no floor, so they are checked before the change.
		bool paid = GameManager.Instance.GetCoins() >= MonetizationManager.Instance.regularEggCost;
		if (paid)
		{
			GameManager.Instance.ChangeCoins(-MonetizationManager.Instance.regularEggCost, true);
		}
		Buy(paid, MonetizationManager.EggType.regular, "POPUP_BUYCOINS");
	}

	public void OnClickGolden ()
	{
		Buy(GameManager.Instance.ChangeDiamonds(-MonetizationManager.Instance.goldenEggCost, true), MonetizationManager.EggType.golden, "POPUP_BUYDIAMONDS");
	}

	private void Buy (bool paid, MonetizationManager.EggType type, string shop)
	{
		// On failure the shop opens, with this popup pushed back in.
		if (!paid)
		{
			PopOut();
			UIManager.Instance.PopIn(shop, false);
			UIManager.Instance.PopIn("POPUP_BUYEGG", true);
		}
		else
		{
			MonetizationManager.Instance.BuySelectedEgg(type, false);
			OnClickClose();
		}
	}

	public void OnClickClose ()
	{
		UIManager.Instance.PushIn("MENU_MAINSCREEN");
		PopOut();
	}
}
