using UnityEngine;

/// <summary>
/// Seats the runner on a swing until a tap or the end of the swing's arc, then launches it with the
/// swing's exit force.
/// </summary>
public class SwingControl : MonoBehaviour
{
    private Controller control;
    private Swing swing;
    private bool following;
    private float exitTime;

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

    public void StartSwing(Swing swingPlatform)
    {
        if (!control.GetInteractionState())
            return;
        if (swingPlatform == control.GetLastPlatform())
            return;
        swing = swingPlatform;
        control.SetLastPlatform(swing);
        control.UpdateState(PlayerState.OnSwing);
        control.SetAnimBool("OnSwing", true);
        following = true;
        control.ResetVelocity();
        // The swing reports how long until it reaches the end of the arc opposite its exit
        // direction; the runner leaves there.
        exitTime = Time.time + swing.GetStopData().stopTime;
    }

    void FixedUpdate()
    {
        if (!following)
            return;
        // Controller.ResetPlayer sets OnGround without telling this component.
        if (control.GetState() != PlayerState.OnSwing)
        {
            following = false;
            return;
        }
        if (Time.time >= exitTime)
        {
            ExitSwing();
            return;
        }
        Rigidbody rigid = control.GetRigidbody();
        rigid.position = new Vector3(swing.transform.position.x, swing.transform.position.y, 0);
        rigid.velocity = Vector3.zero;
    }

    public void ExitSwing()
    {
        control.SetAnimBool("OnSwing", false);
        control.UpdateState(PlayerState.OnAir);
        control.SetMoveDirection(swing.GetExitDirection().x > 0 ? Vector3.right : Vector3.left);
        control.UpdateRotation();
        control.SwingJumpSimulate(swing.GetExitForce());
        control.DisableMoveForce(swing.GetExitGravity());
        following = false;
    }
}
