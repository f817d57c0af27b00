using UnityEngine;

/// <summary>
/// One tap: a ground jump, one double jump, a wall jump, or leaving the platform the runner is on.
/// </summary>
public class JumpManager : MonoBehaviour
{
    private Controller control;
    private ZiplineControl ziplineControl;
    private PoleControl poleControl;
    private LadderControl ladderControl;
    private RopeControl ropeControl;
    private SwingControl swingControl;

    void Awake()
    {
        control = GetComponent<Controller>();
        ziplineControl = GetComponent<ZiplineControl>();
        poleControl = GetComponent<PoleControl>();
        ladderControl = GetComponent<LadderControl>();
        ropeControl = GetComponent<RopeControl>();
        swingControl = GetComponent<SwingControl>();
    }

    /// <summary>
    /// Returns true when a jump or a platform exit happened.
    /// </summary>
    public bool Jump()
    {
        switch (control.GetState())
        {
            case PlayerState.OnGround:
                // SimulateJump checks for a wall ahead while still OnGround, so the state changes after.
                control.SimulateJump();
                SetJumped();
                return true;
            case PlayerState.OnAir:
                if (!control.CanJump())
                    return false;
                control.SetDoubleJumpState(true);
                control.SimulateSecondJump();
                SetJumped();
                return true;
            case PlayerState.ClimbingUp:
            case PlayerState.ClimbingDown:
                // Wall jump: turn away from the wall; SimulateJump sets the x speed along the new
                // direction.
                control.ReverseMoveDirection();
                control.UpdateRotation();
                control.SimulateJump();
                control.SetAnimBool("OnWall", false);
                SetJumped();
                return true;
            case PlayerState.OnZipline:
                ziplineControl.JumpOnZipline();
                return true;
            case PlayerState.OnPole:
                poleControl.ExitPole();
                return true;
            case PlayerState.OnLadder:
                ladderControl.ExitLadder();
                return true;
            case PlayerState.OnRope:
                ropeControl.ExitRope();
                return true;
            case PlayerState.OnSwing:
                swingControl.ExitSwing();
                return true;
        }
        return false;
    }

    private void SetJumped()
    {
        control.UpdateState(PlayerState.OnAir);
        control.SetAnimBool("OnGround", false);
        control.SetAnimBool("isJumped", true);
        // Controller has no trigger setter; the jump clip is played as TrampolineJump does.
        control.PlayAnim("Jump Start", 0, 0);
    }
}
