/// <summary>
/// Hatches the selected egg into a random locked character and shares that character.
/// </summary>
public class Menu_HatchEgg : Menu {

	public override void Setup () {
		base.Setup ();

		MonetizationManager.Instance.HatchEgg(MonetizationManager.Instance.GetSelectedEgg());
		// The unlocked character becomes the shared one; with none locked the selected one is shown.
		foreach (GameManager.Character character in GameManager.Instance.GetRandomLockedCharacters(1))
		{
			GameManager.Instance.UnlockCharacter(character.id, true);
		}
		UIManager.Instance.PopIn("POPUP_SHARECHARACTER", false);
	}

	public void OnClickContinue ()
	{
		UIManager.Instance.PushIn("MENU_MAINSCREEN");
	}
}
