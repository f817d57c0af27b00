/*
 * xUnit tests of the whole race flow. They drive the game only through TestGame clicks and lap
 * finishes and read the result from the text UiDriver.Screen renders. The tests cover lap labels
 * and the leaderboard in a classic race, elimination per lap in battle royale, how season stages
 * advance and reset, the video retry after a loss, and gold kept in a prefs file across restarts.
 * Each test ends with EngineLoop.Errors empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests
{
    private static void Laps(Controller runner, int count)
    {
        for (var i = 0; i < count; i++) TestGame.FinishLap(runner);
    }

    [Fact]
    public void ClassicRaceCountsLapsAndShowsLeaderboardInFinishingOrder()
    {
        var s = TestGame.Start();
        TestGame.Play();
        // The lap label starts at "1/3", and the separate letter texts are hidden until the final
        // lap.
        Assert.True(TestGame.Shows("text LapText: \"1/3\""));
        Assert.False(TestGame.Shows("text F: \"F\""));
        TestGame.FinishLap(s.Player);
        Assert.True(TestGame.Shows("text LapText: \"2/3\""));
        TestGame.FinishLap(s.Player);
        // After the second lap, 0.6 s later, the label reads "Final Lap". Each of the letters F,
        // I, N, A and L is its own text object; Assert.All walks the string one char at a time. By
        // 3.1 s after that lap they must all be hidden again.
        EngineLoop.Run(0.6f);
        Assert.True(TestGame.Shows("text LapText: \"Final Lap\""));
        Assert.All("FINAL", l => Assert.True(TestGame.Shows($"text {l}: \"{l}\"")));
        EngineLoop.Run(2.5f);
        Assert.All("FINAL", l => Assert.False(TestGame.Shows($"text {l}: \"{l}\"")));

        // Ais[0] finishes all three laps before the player's third, so the player ranks second.
        // Runners who have not finished fill the lower rows as "?", down to row 5. On screen the
        // winner's name must appear above the player's.
        Laps(s.Ais[0], 3);
        TestGame.FinishLap(s.Player);
        EngineLoop.Run(0.5f);
        var rows = s.Ui.finishUi.leaderBoardPanel.leaderBoardItems;
        Assert.Equal(s.Ais[0].GetPlayerName(), rows[0].playerNameText.text);
        Assert.Equal(new[] { "2.", "Player" }, new[] { rows[1].rankText.text, rows[1].playerNameText.text });
        Assert.Equal(new[] { "5.", "?" }, new[] { rows[4].rankText.text, rows[4].playerNameText.text });
        var screen = UiDriver.Screen();
        Assert.True(screen.IndexOf(s.Ais[0].GetPlayerName()) < screen.IndexOf("NameText: \"Player\""));
        // A loss on the first stage offers only the plain retry, with no video retry and no next
        // match.
        Assert.Contains("button TryAgainButton (pressable)", screen);
        Assert.DoesNotContain("TryAgainVideoButton", screen);
        Assert.DoesNotContain("NextMatchButton", screen);

        // The old Level is kept so the test can prove that Try Again loads a new one, at level ID
        // 0, back in the lobby; after 4 s the race is running again.
        var level = Object.FindObjectOfType<Level>();
        TestGame.Click("TryAgainButton");
        EngineLoop.Frame();
        Assert.True(TestGame.Shows("image TitleImage sprite=Title_Classic"));
        Assert.True(s.LobbyPlatform.activeInHierarchy);
        Assert.NotSame(level, Object.FindObjectOfType<Level>());
        Assert.Equal(0, GameManager.Instance.GetCurrentLevelID());
        EngineLoop.Run(4f);
        Assert.True(s.Player.isGamePlaying);
        Assert.True(TestGame.Shows("text LapText: \"1/3\""));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BattleRoyaleEliminatesTheLastOfEachLapAndEndsWhenThePlayerIsOut()
    {
        var s = TestGame.Start();
        // The mode is set on the GameManager before PlayButton is clicked, so this race starts as
        // battle royale.
        s.GameManager.defaultGameMode = GameManager.GameMode.battleRoyale;
        TestGame.Click("PlayButton");
        Assert.True(TestGame.Shows("image TitleImage sprite=Title_BattleRoyale"));
        EngineLoop.Run(4f);
        Assert.True(TestGame.Shows("will be eliminated"));

        // Each of these four runners finishes two laps in turn, so Ais[2] is the last of them to
        // complete lap 2.
        foreach (var r in new[] { s.Player, s.Ais[0], s.Ais[1], s.Ais[2] }) Laps(r, 2);
        TestGame.FinishLap(s.Ais[3]); // a lap behind: out, and at once the last of lap 2
        Assert.Empty(s.Ais[3].GetComponentsInChildren<CharacterBase>());
        Assert.Empty(s.Ais[2].GetComponentsInChildren<CharacterBase>());
        // The rank item at index 3 turns red at once, while the one at index 2 only shows the
        // last-player image after 0.5 s.
        Assert.True(s.Ranking.rankItems[3].eliminatedRed.activeSelf);
        Assert.False(s.Ranking.rankItems[2].eliminatedRed.activeSelf);
        EngineLoop.Run(0.5f);
        Assert.True(s.Ranking.rankItems[2].lastPlayerImage.activeSelf);
        Assert.True(s.Player.isGamePlaying);

        // Ais[0] and Ais[1] finish lap 3 before the player, so the player is last on that lap and
        // goes out, which ends the race. Eliminated runners fill the board from the bottom in the
        // order they went out: Ais[3] 5th, Ais[2] 4th, the player 3rd, and the two still running
        // show "?".
        foreach (var ai in s.Ais.Take(2)) TestGame.FinishLap(ai);
        TestGame.FinishLap(s.Player);
        EngineLoop.Run(0.5f);
        Assert.Empty(s.Player.GetComponentsInChildren<CharacterBase>());
        Assert.True(s.Ranking.rankItems[2].eliminatedRed.activeSelf);
        var rows = s.Ui.finishUi.leaderBoardPanel.leaderBoardItems;
        Assert.Equal(new[] { "5.", s.Ais[3].GetPlayerName() }, new[] { rows[4].rankText.text, rows[4].playerNameText.text });
        Assert.Equal(new[] { "4.", s.Ais[2].GetPlayerName() }, new[] { rows[3].rankText.text, rows[3].playerNameText.text });
        Assert.Equal(new[] { "3.", "Player" }, new[] { rows[2].rankText.text, rows[2].playerNameText.text });
        Assert.All(rows.Take(2), r => Assert.Equal("?", r.playerNameText.text));
        Assert.True(TestGame.Shows("button TryAgainButton (pressable)"));
        // A lost battle royale leaves the season stage at 0.
        Assert.Equal(0, SeasonManager.CurrentStage);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WinsCompleteStagesAndTheLastStageCompletesTheSeason()
    {
        var s = TestGame.Start();
        var bar = s.Ui.finishUi.progressBarScript.filledBarParent;
        TestGame.Play();
        // Each win advances the stage by one and adds one fully filled segment to the finish
        // progress bar. The next match sets the level ID to the stage and alternates the scene:
        // stage 1 loads Level2, stage 2 loads Level1 (stage % 2 + 1). The third win breaks out
        // before these checks.
        for (var stage = 1; stage <= 3; stage++)
        {
            Laps(s.Player, 3);
            EngineLoop.Run(1.5f);
            if (stage == 3) break;
            Assert.Equal(stage, SeasonManager.CurrentStage);
            Assert.Equal(stage, bar.childCount);
            Assert.Equal(1f, bar.GetChild(stage - 1).GetComponent<UnityEngine.UI.Image>().fillAmount);
            Assert.False(TestGame.Shows("SeasonCompletedButton"));
            TestGame.Click("NextMatchButton");
            EngineLoop.Frame();
            Assert.True(TestGame.Shows("image TitleImage sprite=Title_Classic"));
            Assert.Equal(stage, GameManager.Instance.GetCurrentLevelID());
            Assert.StartsWith("Level" + (stage % 2 + 1), Object.FindObjectOfType<Level>().name);
            EngineLoop.Run(4f);
        }
        // After the third win there is no next match. Completing the season moves it from 1 to 2
        // and resets the stage to 0, and the menu bar then reads 2 to 3 with no segments.
        Assert.False(TestGame.Shows("NextMatchButton"));
        TestGame.Click("SeasonCompletedButton");
        EngineLoop.Frame();
        Assert.Equal(2, SeasonManager.CurrentSeason);
        Assert.Equal(0, SeasonManager.CurrentStage);
        Assert.True(TestGame.Shows("text MapPopupText"));
        Assert.True(TestGame.Shows("button PlayButton (pressable)"));
        var menuBar = s.Ui.mainMenuUi.progressBarScript;
        Assert.Equal("2", menuBar.currentLevelText.text);
        Assert.Equal("3", menuBar.nextLevelText.text);
        Assert.Equal(0, menuBar.filledBarParent.childCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LossPastTheFirstStageOffersTheVideoRetryAndLeavingResetsTheStages()
    {
        // The first race is won, so the second race is on stage 1, and losing it offers the video
        // retry in place of the plain one. The main-menu bar holds the one earned segment.
        var s = TestGame.Start();
        TestGame.Play();
        Laps(s.Player, 3);
        EngineLoop.Run(1.5f);
        TestGame.Click("NextMatchButton");
        EngineLoop.Run(4f);
        Laps(s.Ais[0], 3);
        Laps(s.Player, 3);
        EngineLoop.Run(1.5f);
        Assert.True(TestGame.Shows("button TryAgainVideoButton (pressable)"));
        Assert.False(TestGame.Shows("TryAgainButton ("));
        Assert.Equal(1, SeasonManager.CurrentStage);
        Assert.Equal(1, s.Ui.mainMenuUi.progressBarScript.filledBarParent.childCount);

        // Leaving for the main menu after that loss resets the stage to 0 and empties the menu
        // progress bar.
        TestGame.Click("MainMenuButton");
        EngineLoop.Frame();
        Assert.Equal(0, SeasonManager.CurrentStage);
        Assert.True(TestGame.Shows("button PlayButton (pressable)"));
        Assert.Equal(0, s.Ui.mainMenuUi.progressBarScript.filledBarParent.childCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CoinsOnTheTrackAddGoldThatIsKeptAcrossRestarts()
    {
        // Both Starts read and write the same fresh prefs file. In the first run, 2 s of running
        // collects all five normal-path coins; the second Start must show that gold again in the
        // menu.
        var prefs = TestGame.NewPrefsFile();
        var s = TestGame.Start(prefs);
        TestGame.Play();
        EngineLoop.Run(2f);
        Assert.Equal(5, GameManager.Instance.GoldCount);
        Assert.True(TestGame.Shows("text GameGoldText: \"5\""));
        Assert.Empty(Object.FindObjectOfType<Level>().normalGoldPath.GetComponentsInChildren<Coin>());
        Assert.Empty(EngineLoop.Errors);
        TestGame.Start(prefs);
        Assert.True(TestGame.Shows("text MenuGoldText: \"5\""));
    }
}
