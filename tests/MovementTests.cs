/*
 * Drives the runner through the test level frame by frame and checks its state, velocity,
 * position, move direction and speed multiplier on each obstacle. Each test instance starts its
 * own game in the constructor, begins play and waits until the runner stands on the ground. The
 * helpers then teleport it with Place, step frames with RunUntil or EngineLoop.Run, and press with
 * Tap. The x values given to Place are positions of obstacles in this level, and every test ends
 * by requiring no engine errors.
 */
using System;
using UnityEngine;
using Xunit;

public class MovementTests
{
    private readonly Controller p;

    public MovementTests()
    {
        p = TestGame.Start().Player;
        TestGame.Play();
        Place(-14); // the lobby's length varies: the runner may already be over the trampoline
        // Setup fails if the runner has not landed within the default 3 seconds.
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnGround));
    }

    private float Vx => p.GetRigidbody().velocity.x;
    private float Vy => p.GetRigidbody().velocity.y;
    private Vector3 Pos => p.transform.position;

    /// <summary>
    /// Steps one frame and then checks done, returning true as soon as it holds and false after
    /// about seconds / FrameStep frames. A condition that is already true still costs one frame.
    /// </summary>
    private bool RunUntil(Func<bool> done, float seconds = 3)
    {
        for (var i = 0; i < seconds / EngineLoop.FrameStep; i++)
        {
            EngineLoop.Frame();
            if (done()) return true;
        }
        return false;
    }

    /// <summary>
    /// Sets only position and the rightward run speed 9.5, not state or move direction, so tests
    /// that run left set both afterwards.
    /// </summary>
    private void Place(float x, float y = 0)
    {
        p.transform.position = new Vector3(x, y, 0);
        p.GetRigidbody().velocity = Vector3.right * 9.5f;
    }

    /// <summary>
    /// Steps one frame after the tap so the assertions that follow see its effect.
    /// </summary>
    private void Tap()
    {
        EngineLoop.Tap();
        EngineLoop.Frame();
    }

    [Fact]
    public void RunnerRunsJumpsOnceMoreInTheAirAndLandingGivesTheDoubleJumpBack()
    {
        Place(-14);
        var x = Pos.x;
        EngineLoop.Run(1f);
        Assert.Equal(PlayerState.OnGround, p.GetState());
        Assert.InRange(Pos.x - x, 9f, 10f);
        // In round 0 a third tap must not add upward speed, and the runner must land. Round 1 then
        // shows that the double jump works again after landing.
        for (var round = 0; round < 2; round++)
        {
            Tap();
            Assert.Equal(PlayerState.OnAir, p.GetState());
            Assert.True(Vy > 11);
            EngineLoop.Run(0.3f);
            var before = Vy;
            Tap();
            Assert.True(Vy > before + 5, "double jump");
            if (round == 0)
            {
                EngineLoop.Run(0.2f);
                before = Vy;
                Tap();
                Assert.True(Vy < before, "no third jump");
                Assert.True(RunUntil(() => p.GetState() == PlayerState.OnGround));
            }
        }
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WallClimbsAndWallJumpsBackToTheDirectionCheck()
    {
        Place(165);
        EngineLoop.Run(0.1f);
        Tap();
        // A tap at x 165 starts a climb up the wall, which must turn into climbing down within a
        // second.
        Assert.True(RunUntil(() => p.GetState() == PlayerState.ClimbingUp, 1));
        Assert.True(RunUntil(() => p.GetState() == PlayerState.ClimbingDown, 1));
        EngineLoop.Run(0.1f);
        Assert.InRange(Vy, -1.5f, 0f); // climb gravity, not the full 30
        Tap();
        Assert.Equal(PlayerState.OnAir, p.GetState());
        // The wall jump flips the direction to left with more than 9 left and 11 up. The runner
        // must turn right again by itself between x 161 and 163.5.
        Assert.Equal(Vector3.left, p.GetMoveDirection());
        Assert.True(Vx < -9 && Vy > 11);
        Assert.True(RunUntil(() => p.GetMoveDirection() == Vector3.right, 2));
        Assert.InRange(Pos.x, 161f, 163.5f);
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnGround));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TrampolineLaunchesTheRunnerHigherThanAJump()
    {
        Place(16);
        Assert.True(RunUntil(() => Vy > 14, 1));
        Assert.True(Vx > 15);
        float top = 0;
        // top takes the highest y each frame before the state is checked, so the peak of the whole
        // flight is kept.
        Assert.True(RunUntil(() => (top = Mathf.Max(top, Pos.y)) > 0 && p.GetState() == PlayerState.OnGround, 2));
        Assert.True(top > 3.3f);
        Assert.True(Pos.x > 28);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ZiplineLadderPoleRopeAndSwingTakeTheRunnerAndLetItGoByThemselves()
    {
        Place(86);
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnZipline, 1));
        // On the zipline the speed multiplier is 1.5 and the direction points right and down.
        // Leaving by itself restores right and 1 near x 102 to 104.
        Assert.Equal(1.5f, p.GetSpeedMultiplier(), 3);
        Assert.True(p.GetMoveDirection().x > 0.9f && p.GetMoveDirection().y < 0);
        Assert.True(RunUntil(() => p.GetState() != PlayerState.OnZipline, 2));
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.Equal(1f, p.GetSpeedMultiplier(), 3);
        Assert.InRange(Pos.x, 102f, 104f);

        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnLadder));
        // The ladder slows the runner to 0.6 and lets it go in the air above 5.8, which then lands
        // on the upper platform.
        Assert.Equal(0.6f, p.GetSpeedMultiplier(), 3);
        Assert.True(RunUntil(() => p.GetState() != PlayerState.OnLadder));
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.True(Pos.y > 5.8f, "left at LadderExit, over the upper platform");
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.Equal(1f, p.GetSpeedMultiplier(), 3);
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnGround));
        Assert.InRange(Pos.y, 5.79f, 5.95f);

        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnPole));
        EngineLoop.Run(0.2f);
        // After 0.2 s on the pole the runner is held at x 122.6 while it slides down.
        Assert.Equal(122.6f, Pos.x, 2);
        Assert.True(Vy < -5, "slides down");
        Assert.True(RunUntil(() => p.GetState() != PlayerState.OnPole));
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.True(Pos.y < 0.5f);
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.True(Vx > 5 && Vy > 3, "exit force");
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnGround));
        // The pole must not leave the move force disabled after the runner lands.
        Assert.False(p.moveForceDisabled);

        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnRope));
        Assert.True(RunUntil(() => p.GetState() != PlayerState.OnRope), "left at RopeExit");
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.True(Vx > 8 && Vy > 5, "rope exit force");

        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnSwing));
        // Time.time measures how long the swing holds the runner, which must be more than 0.3 s,
        // and it must release the runner left of x 147.
        var start = Time.time;
        Assert.True(RunUntil(() => p.GetState() != PlayerState.OnSwing));
        Assert.True(Time.time - start > 0.3f);
        Assert.True(Pos.x < 147, "left end of the arc");
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.True(Vx > 7 && Vy > 5, "swing exit force");
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TapsLeaveSwingZiplineAndRope()
    {
        // Each tap leaves its obstacle at once and sets the runner in the air moving right. The
        // zipline is left after 0.2 s with upward speed and the multiplier reset to 1.
        Place(144);
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnSwing));
        Tap();
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.True(Vx > 7 && Vy > 5, "swing exit force");

        Place(86);
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnZipline));
        EngineLoop.Run(0.2f);
        Tap();
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.Equal(1f, p.GetSpeedMultiplier(), 3);
        Assert.True(Vy > 0);

        Place(130);
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnRope));
        Tap();
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.True(Vx > 7 && Vy > 5, "rope exit force");
        Place(130); // on the ground again, the rope just left takes the runner
        Assert.True(RunUntil(() => p.GetState() == PlayerState.OnRope));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ForceAreaFlipSlideAndBreakForceChangeTheSpeedOnlyOnThem()
    {
        Place(33);
        // In the force area the multiplier is 1.3, a jump gives 14.4 up and a second tap adds
        // nothing. Past x 46.5 on the ground the multiplier returns to 1 and the jump power to 12.
        Assert.True(RunUntil(() => p.GetSpeedMultiplier() > 1, 1));
        Assert.Equal(1.3f, p.GetSpeedMultiplier(), 3);
        Tap();
        Assert.Equal(14.4f, Vy, 1);
        Tap();
        Assert.True(Vy < 14.4f, "no double jump in a force area");
        Assert.True(RunUntil(() => Pos.x > 46.5f && p.GetState() == PlayerState.OnGround));
        Assert.Equal(1f, p.GetSpeedMultiplier(), 3);
        Assert.Equal(12f, p.GetJumpPower(), 3);

        // Between x 50 and 59 the multiplier is 1.2, and it is back to 1 after.
        Assert.True(RunUntil(() => Pos.x > 50));
        Assert.Equal(1.2f, p.GetSpeedMultiplier(), 3);
        Assert.True(RunUntil(() => Pos.x > 59));
        Assert.Equal(1f, p.GetSpeedMultiplier(), 3);

        Assert.True(RunUntil(() => Pos.x > 63));
        // From x 63 the slide sets isSliding and 1.5. By x 74 both are reset while the speed stays
        // above 9.
        Assert.True(p.GetAnimBool("isSliding"));
        Assert.Equal(1.5f, p.GetSpeedMultiplier(), 3);
        UnityEngine.Object.FindObjectOfType<SlidePlatform>().useDistancePower = true; // now the power falls to 0 at the end
        Assert.True(RunUntil(() => Pos.x > 74));
        Assert.True(Vx > 9, "ends the slide at its own speed, not stopping");
        Assert.False(p.GetAnimBool("isSliding"));
        Assert.Equal(1f, p.GetSpeedMultiplier(), 3);

        var vx = Vx;
        // vx is updated only while Vy is at most 1, so when Vy passes 1 it holds the previous
        // frame's speed. The drop in that frame must be 2.5 to 3.5 and happen between x 79 and 81.
        Assert.True(RunUntil(() => Vy > 1 || (vx = Vx) < 0));
        Assert.InRange(vx - Vx, 2.5f, 3.5f);
        Assert.InRange(Pos.x, 79f, 81f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TeleportAndLapFinishMoveAndTurnTheRunner()
    {
        Place(179);
        p.SetMoveDirection(Vector3.left);
        p.GetRigidbody().velocity = Vector3.left * 9.5f;
        // Running left from x 179, the runner is moved to between 183.9 and 184.5 and turned
        // right.
        Assert.True(RunUntil(() => Pos.x > 183));
        Assert.InRange(Pos.x, 183.9f, 184.5f);
        Assert.Equal(Vector3.right, p.GetMoveDirection());

        Place(191.5f);
        p.SetMoveDirection(Vector3.left);
        p.GetRigidbody().velocity = Vector3.left * 9.5f;
        Assert.True(RunUntil(() => Pos.x < 188, 1));
        // Crossing the finish leftward from 191.5 counts no lap.
        Assert.Equal(0, p.GetLapCount());

        p.SetMoveDirection(Vector3.right);
        p.GetRigidbody().velocity = Vector3.right * 9.5f;
        TestGame.FinishLap(p);
        // Finishing a lap moving right counts one and puts the runner back near x 0 still facing
        // right.
        Assert.Equal(1, p.GetLapCount());
        Assert.InRange(Pos.x, 0f, 2f);
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        Assert.Empty(EngineLoop.Errors);
    }
}
