using UnityEngine;

/// <summary>
/// Puts the runner on a ladder; Controller.FixedUpdate moves an OnLadder runner along its move
/// direction at moveSpeed times the speed multiplier.
/// </summary>
public class LadderControl : MonoBehaviour
{
    private Controller control;
    private LadderPlatform ladder;
    private float multiplier;
    private bool climbing;

    void Awake()
    {
        control = GetComponent<Controller>();
    }

    public void StartLadder(LadderPlatform ladderPlatform)
    {
        if (!control.GetInteractionState())
            return;
        if (ladderPlatform == control.GetLastPlatform())
            return;
        ladder = ladderPlatform;
        // Stored so the exit divides the same factor back out.
        multiplier = ladder.GetLadderMultiplier();
        control.UpdateSpeedMultiplier(multiplier);
        control.UpdateState(PlayerState.OnLadder);
        control.SetMoveDirection(ladder.GetLadderDirection());
        control.SetAnimBool("OnLadder", true);
        climbing = true;
        control.SetLastPlatform(ladder);
        Rigidbody rigid = control.GetRigidbody();
        Vector3 closestPoint = ladder.GetClosestPoint(rigid.position);
        rigid.position = new Vector3(closestPoint.x, closestPoint.y, 0);
    }

    /// <summary>
    /// Another platform or a trampoline can take the runner off the ladder without ExitLadder; its
    /// factor is divided out then. ResetPlayer (the only way to OnGround here) sets the multiplier
    /// back to 1 itself.
    /// </summary>
    void FixedUpdate()
    {
        if (!climbing || control.GetState() == PlayerState.OnLadder)
            return;
        climbing = false;
        if (control.GetState() != PlayerState.OnGround)
            control.UpdateSpeedMultiplier(1f / multiplier);
    }

    /// <summary>
    /// Called by the LadderExit trigger at the top, or on a tap. The climbing speed carries the
    /// runner over the top.
    /// </summary>
    public void ExitLadder()
    {
        control.UpdateSpeedMultiplier(1f / multiplier);
        control.SetMoveDirection(ladder.GetExitDirection());
        control.UpdateRotation();
        control.SetAnimBool("OnLadder", false);
        control.UpdateState(PlayerState.OnAir);
        climbing = false;
    }
}
