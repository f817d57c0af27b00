/*
 * xUnit tests of the AI runners, each built with TestGame.Start, begun with Play or a menu click,
 * and moved forward by EngineLoop.Run or Frame. One test checks that an AI jumps twice in a
 * double-jump zone. The others check that the AI level kept under "CurrentAILevel" goes up after
 * the player wins and down after the player loses, stopping at 10 and at 1. They also check that
 * the settings screen shows the new level. Every test ends by asserting that EngineLoop.Errors is
 * empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AiTests
{
    [Fact]
    public void AiRunnerDoubleJumpsInADoubleJumpZone()
    {
        var scene = TestGame.Start();
        TestGame.Play();
        var ai = scene.Ais[0];
        var zone = Object.FindObjectsOfType<TriggerInfo>().Single(z => z.isDoubleJump);
        // The AI is placed 1.5 units left of and 1.5 below the zone's centre so that it runs into
        // the zone. After 0.12 s it must be airborne but not yet double-jumped; 0.3 s later it
        // must have jumped again with upward speed above 7.
        ai.transform.position = zone.transform.position + new Vector3(-1.5f, -1.5f, 0);
        EngineLoop.Run(0.12f);
        Assert.Equal(PlayerState.OnAir, ai.GetState());
        Assert.False(ai.IsDoubleJumped());
        EngineLoop.Run(0.3f);
        Assert.True(ai.IsDoubleJumped());
        Assert.True(ai.GetRigidbody().velocity.y > 7);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WinRaisesTheLevelToTheTopWhereTheNextRaceAiNeverFallsForATrap()
    {
        var scene = TestGame.Start();
        // Setting the preference before Play makes the race start at level 9. One win takes it to
        // 10, and the second win at the end leaves it at 10, which shows that 10 is the top.
        PlayerPrefs.SetInt("CurrentAILevel", 9);
        TestGame.Play();
        Finish(scene.Player);
        Assert.Equal(10, AILevels.Instance().CurrentAILevel);

        TestGame.Click("NextMatchButton");
        EngineLoop.Run(4f);
        var ai = scene.Ais[0];
        Assert.True(ai.isGamePlaying);
        // The trigger box is 1 wide and 3 tall, centred at (-8, 1.5), so it spans x -8.5..-7.5 and
        // y 0..3. An AI reset to x = -10 reaches it within 15 frames. All ten rounds must keep the
        // AI on the ground while the zone is marked as a trap.
        var go = new GameObject("TrapZone");
        go.transform.position = new Vector3(-8, 1.5f, 0);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1, 3, 1);
        var trap = go.AddComponent<TriggerInfo>();
        trap.isTrap = true;
        for (var i = 0; i < 10; i++)
        {
            ai.transform.position = new Vector3(-10, 0, 0);
            for (var f = 0; f < 15; f++)
            {
                EngineLoop.Frame();
                Assert.Equal(PlayerState.OnGround, ai.GetState());
            }
        }
        // The same zone without the trap mark is jumped.
        trap.isTrap = false;
        ai.transform.position = new Vector3(-10, 0, 0);
        EngineLoop.Run(0.3f);
        Assert.Equal(PlayerState.OnAir, ai.GetState());

        Finish(scene.Player);
        Assert.Equal(10, AILevels.Instance().CurrentAILevel);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LossLowersTheLevelDownToTheBottomAndSettingsShowIt()
    {
        var scene = TestGame.Start();
        PlayerPrefs.SetInt("CurrentAILevel", 2);
        TestGame.Play();
        // The AI crossing the line first makes this a loss, so the level drops from 2 to 1. The
        // second loss asserts it stays at 1, the floor.
        Finish(scene.Ais[0]);
        Finish(scene.Player);
        Assert.Equal(1, AILevels.Instance().CurrentAILevel);

        TestGame.Click("MainMenuButton");
        TestGame.Play();
        Finish(scene.Ais[1]);
        Finish(scene.Player);
        Assert.Equal(1, AILevels.Instance().CurrentAILevel);

        TestGame.Click("MainMenuButton");
        EngineLoop.Run(1f);
        TestGame.Click("SettingsButton");
        Assert.True(TestGame.Shows("AiLevelText: \"AI Level: 1\""));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// Finishes the fixed three laps and then runs 3 s so the end of race, with its level change,
    /// has been handled before the caller asserts.
    /// </summary>
    private static void Finish(Controller runner)
    {
        for (var lap = 0; lap < 3; lap++)
        {
            TestGame.FinishLap(runner);
        }
        EngineLoop.Run(3f);
    }
}
