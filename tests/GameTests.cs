/*
 * Checks that a first launch from cleared preferences shows the tutorial play screen, plays a
 * round to the end screen and records the highscore, and that a second launch counts two sessions
 * and keeps that highscore.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysARoundToTheEndScreenAndTheSecondReadsTheSave()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Example.Launch();
        Assert.Contains("screen: MENU_PLAYSCREEN (tutorial)", Example.Trace);
        Example.Round(3);
        Assert.Contains("state: endSession", Example.Trace);
        Assert.True(GameManager.Instance.GetHighscore() >= 3);
        Assert.Equal("MENU_MAINSCREEN", UIManager.Instance.GetActiveMenu().menuID);
        int highscore = GameManager.Instance.GetHighscore();
        Example.Launch();
        Assert.Equal(2, MonetizationManager.Instance.sessionCount);
        Assert.Equal(highscore, GameManager.Instance.GetHighscore());
    }
}
