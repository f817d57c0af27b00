/*
 * Runs the level tools as menu commands through Commands against a started TestGame and checks
 * their results against objects in the scene: trampoline paths, zipline and distance times, and a
 * pole jump path. Printed captures what a command writes to the console, so the printed numbers
 * can be parsed and compared. Both tests also require that the engine loop logged no errors.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelToolTests
{
    [Fact]
    public void LevelToolsRunFromTheMenu()
    {
        var commands = new Commands(TestGame.Start());
        Assert.StartsWith("ran", commands.Run("menu Trampoline CalculatePaths"));
        var paths = UnityEngine.Object.FindObjectOfType<Trampoline>().paths;
        Assert.Equal(3, paths.Count);
        // The paths are not stored left to right: the third starts leftmost and the second starts
        // rightmost.
        Assert.True(paths[2][0].x < paths[0][0].x && paths[0][0].x < paths[1][0].x);
        foreach (var path in paths)
        {
            // Each path must rise more than 3 above its start, end no higher than 0.1 above it and
            // finish more than 5 to the right of it.
            Assert.True(path.Max(p => p.y) > path[0].y + 3);
            Assert.True(path.Last().y <= path[0].y + 0.1f);
            Assert.True(path.Last().x > path[0].x + 5);
        }

        var zipline = UnityEngine.Object.FindObjectOfType<Zipline>();
        var length = (zipline.GetFinishPosition() - zipline.startPosition.transform.position).magnitude;
        // The expected time is length over 1.5 times the run speed 9.5, compared to 3 decimals;
        // for example, a 14.25 long zipline gives 14.25 / 14.25 = 1.
        Assert.Equal(length / (1.5f * 9.5f), float.Parse(Printed(commands, "menu Zipline Calculate Time")), 3);
        var helper = UnityEngine.Object.FindObjectOfType<DistanceHelper>();
        Assert.Equal((helper.finishPosition.position.x - helper.startPosition.position.x) / 9.5f,
            float.Parse(Printed(commands, "menu DistanceHelper Calculate Time")), 3);

        Assert.Equal("Loop", UnityEngine.Object.FindObjectOfType<AnimTest>().GetComponentInChildren<Animator>().CurrentState);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PolePathLeavesAlongItsExitForce()
    {
        var commands = new Commands(TestGame.Start());
        var pole = UnityEngine.Object.FindObjectOfType<PolePlatform>();
        var line = Printed(commands, "menu Pole CalculateJumpPath");
        var m = Regex.Match(line, @"Jump path Pole Pole: (\d+) points, start \((.+?)\), highest \((.+?)\), end \((.+?)\)");
        Assert.True(m.Success, line);
        // Splits one captured "x, y, z" group and parses each part with the invariant culture.
        Vector3 Point(int group) { var c = m.Groups[group].Value.Split(", ").Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(c[0], c[1], c[2]); }
        Vector3 start = Point(2), highest = Point(3), end = Point(4);
        // Half way up the 6 high pole, then the exit force (6, 4) alone: 6 across a second, up 4²/(2·30).
        Assert.True((start - pole.transform.position - Vector3.up * 3).magnitude < 0.01f);
        // Points are one fixed step apart, so n points span n − 1 steps; for example, 51 points at
        // a 0.02 step give 1 second.
        var time = (int.Parse(m.Groups[1].Value) - 1) * Time.fixedDeltaTime;
        Assert.Equal(6f, (end.x - start.x) / time, 1);
        // 4²/(2·30) is about 0.267, so the peak must be between 0.2 and 0.27 above the start.
        Assert.InRange(highest.y - start.y, 0.2f, 0.27f);
        Assert.True(end.y <= start.y);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while the command runs and restores it in finally, even
    /// when the assertion throws, so later output goes to the real console again. Returns the
    /// captured text trimmed.
    /// </summary>
    private static string Printed(Commands commands, string command)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Assert.StartsWith("ran", commands.Run(command));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString().Trim();
    }
}
