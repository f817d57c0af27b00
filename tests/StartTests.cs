/*
 * Starts the game and reads the screen text to check the main menu's play button, zero gold,
 * default nickname, current and next season, and that no engine errors were logged.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpShowsTheMainMenuWithGoldNicknameAndSeason()
    {
        TestGame.Start();
        var screen = UiDriver.Screen();
        Assert.Contains("button PlayButton (pressable)", screen);
        Assert.Contains("text MenuGoldText: \"0\"", screen);
        Assert.Contains("input NicknameInput: \"Player\"", screen);
        Assert.Contains("text CurrentSeasonText: \"1\"", screen);
        Assert.Contains("text NextSeasonText: \"2\"", screen);
        Assert.Empty(EngineLoop.Errors);
    }
}
