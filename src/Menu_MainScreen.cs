using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End screen after a round: shows the alternatives whose end-screen entries the monetization
/// manager offers, and starts the next round.
/// </summary>
public class Menu_MainScreen : Menu
{
    public Menu_MainScreen_Alternative eggsAlternative;
    public Menu_MainScreen_Alternative testCharacterAlternative;
    public Menu_MainScreen_Alternative loginAlternative;
    // Passed to GetEndscreenEntries, both counted in slot heights.
    public int entryAmount = 3;
    public int maxEntryHeight = 3;

    public override void Setup()
    {
        base.Setup();

        List<string> entries = MonetizationManager.Instance.GetEndscreenEntries(entryAmount, maxEntryHeight);

        // COINS_LEFT_TO_COLLECT is the mystery box entry while coins are short; the eggs block
        // covers both.
        ShowAlternative(eggsAlternative, entries.Contains("BUY_MYSTERY_BOX") || entries.Contains("COINS_LEFT_TO_COLLECT"));
        ShowAlternative(testCharacterAlternative, entries.Contains("TEST_CHARACTER"));
        ShowAlternative(loginAlternative, entries.Contains("LOGIN_WITH_FACEBOOK"));
    }

    void ShowAlternative(Menu_MainScreen_Alternative alternative, bool show)
    {
        alternative.gameObject.SetActive(show);
        if (show)
        {
            alternative.Setup();
        }
    }

    /// <summary>
    /// Starts a trial round with a locked character; the monetization manager puts the previous
    /// character back when the trial ends.
    /// </summary>
    public void TestCharacter(string id)
    {
        MonetizationManager.Instance.TestingCharacter(id);
        GameManager.Instance.SelectCharacter(id, false);
        OnClickPlayAgain();
    }

    public void OnClickPlayAgain()
    {
        PushOut();
        GameplayManager.Instance.SetState(GameplayState.restart);
    }
}
