using UnityEngine;

/// <summary>
/// Hangs the runner on a rope part and pushes the rope along the move direction until the runner
/// leaves.
/// </summary>
public class RopeControl : MonoBehaviour
{
    private Controller control;
    private Rope part;
    private Rigidbody partRigid;
    private bool following;

    void Awake()
    {
        control = GetComponent<Controller>();
        GameManager.GameFinishedEvent += OnGameFinished;
    }

    private void OnDestroy()
    {
        GameManager.GameFinishedEvent -= OnGameFinished;
    }

    private void OnGameFinished(GameManager.GameMode gameMode, int userScore)
    {
        following = false;
    }

    /// <summary>
    /// Every part shares the parent rope's settings, so the parent is what counts as the platform.
    /// </summary>
    public void StartRope(Rope ropePart)
    {
        if (!control.GetInteractionState())
            return;
        if (ropePart.GetParentRope() == control.GetLastPlatform())
            return;
        part = ropePart;
        partRigid = part.GetComponent<Rigidbody>();
        control.SetLastPlatform(part.GetParentRope());
        control.UpdateState(PlayerState.OnRope);
        control.SetAnimBool("OnRope", true);
        following = true;
    }

    void FixedUpdate()
    {
        if (!following)
            return;
        // Controller.ResetPlayer sets OnGround without telling this component.
        if (control.GetState() != PlayerState.OnRope)
        {
            following = false;
            return;
        }
        Rigidbody rigid = control.GetRigidbody();
        rigid.position = new Vector3(part.transform.position.x, part.transform.position.y, 0);
        rigid.velocity = partRigid.velocity;
        part.AddForce(control.GetMoveDirection());
    }

    /// <summary>
    /// Called by a RopeExit trigger or on a tap; the rope's swing speed is kept and the exit force
    /// added to it.
    /// </summary>
    public void ExitRope()
    {
        Rope rope = part.GetParentRope();
        control.SetAnimBool("OnRope", false);
        control.UpdateState(PlayerState.OnAir);
        control.SetMoveDirection(rope.GetExitDirection());
        control.UpdateRotation();
        control.AddForce(rope.GetExitForce(), ForceMode.Impulse);
        control.UpdateLastJumpTime();
        control.DisableMoveForce();
        following = false;
    }
}
