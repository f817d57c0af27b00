using UnityEngine;

/// <summary>
/// Drives an AI runner: the level's TriggerInfo zones say where to jump, and the hardness level
/// decides how well the runner follows them. Controller calls MyUpdate every frame while the race
/// runs; planned jumps are kept as game times and made there.
/// </summary>
public class AIPlayerNew : MonoBehaviour
{
    // Reaction delay of a delayed jump: the hardest AI waits the minimum, the weakest the maximum.
    private const float MinJumpDelay = 0.05f;
    private const float MaxJumpDelay = 0.3f;
    // Time between the two jumps of a double jump.
    private const float DoubleJumpInterval = 0.3f;

    private Controller control;
    private int hardnessLevel = (AILevels.MinLevel + AILevels.MaxLevel) / 2;

    private float jumpTime = -1;          // planned jump, -1 when none
    private float secondJumpTime = -1;    // planned second jump of a double jump, -1 when none
    private bool waitingForWall;          // climbing zone: jump once the runner is on the wall
    private bool perfectClimb;            // wait on the wall until the upward speed has run out
    private TriggerInfo swingZone;        // swing zone: jump off after its cooldown
    private float swingExitTime = -1;     // set once the runner is on the swing

    private void Awake()
    {
        control = GetComponent<Controller>();
    }

    /// <summary>
    /// Called before each race, so plans left from the last race are dropped here.
    /// </summary>
    public void SetAIHardnessLevel(int level)
    {
        hardnessLevel = Mathf.Clamp(level, AILevels.MinLevel, AILevels.MaxLevel);
        ClearActions();
    }

    public void MyUpdate()
    {
        PlayerState state = control.GetState();

        if (waitingForWall && (state == PlayerState.ClimbingUp || state == PlayerState.ClimbingDown))
        {
            if (!perfectClimb || control.GetRigidbody().velocity.y <= 0)
            {
                waitingForWall = false;
                control.Jump();
            }
        }

        if (swingZone != null && state == PlayerState.OnSwing)
        {
            if (swingExitTime < 0)
            {
                swingExitTime = Time.time + swingZone.swingCooldownTime;
            }
            else if (Time.time >= swingExitTime)
            {
                swingZone = null;
                swingExitTime = -1;
                control.Jump();
            }
        }

        if (jumpTime >= 0 && Time.time >= jumpTime)
        {
            jumpTime = -1;
            control.Jump();
        }

        if (jumpTime < 0 && secondJumpTime >= 0 && Time.time >= secondJumpTime)
        {
            secondJumpTime = -1;
            // AI runners have no double jump of their own (Controller turns it off), so it is
            // allowed just for this jump.
            control.SetDoubleJump(true);
            control.Jump();
            control.SetDoubleJump(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!control.isGamePlaying)
            return;
        TriggerInfo zone = other.GetComponent<TriggerInfo>();
        if (zone == null)
            return;

        // Optional zones and best ways are taken more often by a harder AI; a trap is fallen for
        // more often by a weaker one and never at the top level.
        if ((zone.isOptional || zone.isBestWay) && !HardnessRoll())
            return;
        if (zone.isTrap && HardnessRoll())
            return;

        // A new zone replaces whatever the last one planned.
        ClearActions();

        if (zone.isSwing)
        {
            swingZone = zone;
            return;
        }

        if (zone.isClimbingUp)
        {
            waitingForWall = true;
            perfectClimb = zone.isPerfectClimbingUp && HardnessRoll();
            return;
        }

        bool delayed = zone.isDelayedJump || zone.isMinDelayed;
        if (zone.isDoubleJump && zone.suddenFirstJumpWhenDoubleJump)
            delayed = false;
        jumpTime = Time.time + (delayed ? GetJumpDelay(zone.isMinDelayed) : 0);
        if (zone.isDoubleJump)
            secondJumpTime = jumpTime + DoubleJumpInterval;
    }

    private void ClearActions()
    {
        jumpTime = -1;
        secondJumpTime = -1;
        waitingForWall = false;
        perfectClimb = false;
        swingZone = null;
        swingExitTime = -1;
    }

    /// <summary>
    /// The delay shrinks linearly from MaxJumpDelay at the lowest level to MinJumpDelay at the top.
    /// </summary>
    private float GetJumpDelay(bool minDelayed)
    {
        if (minDelayed)
            return MinJumpDelay;
        float t = (hardnessLevel - AILevels.MinLevel) / (float)(AILevels.MaxLevel - AILevels.MinLevel);
        return Mathf.Lerp(MaxJumpDelay, MinJumpDelay, t);
    }

    /// <summary>
    /// True with a chance of hardness / max level, e.g. 0.3 at level 3 and always at the top.
    /// </summary>
    private bool HardnessRoll()
    {
        return Random.Range(0f, 1f) <= hardnessLevel / (float)AILevels.MaxLevel;
    }
}
