using UnityEngine;

/// <summary>
/// Holds the runner on a pole: a fire pole slides it down, a dance pole keeps it in place. It
/// leaves on a tap or, on a fire pole, when it reaches the ground.
/// </summary>
public class PoleControl : MonoBehaviour
{
    private Controller control;
    private PolePlatform pole;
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

    public void StartPole(PolePlatform polePlatform)
    {
        if (!control.GetInteractionState())
            return;
        if (polePlatform == control.GetLastPlatform())
            return;
        pole = polePlatform;
        control.SetLastPlatform(pole);
        control.UpdateState(PlayerState.OnPole);
        control.SetAnimBool("OnPole", true);
        following = true;
        control.ResetVelocity();
    }

    void FixedUpdate()
    {
        if (!following)
            return;
        // Controller.ResetPlayer sets OnGround without telling this component.
        if (control.GetState() != PlayerState.OnPole)
        {
            following = false;
            return;
        }
        Rigidbody rigid = control.GetRigidbody();
        rigid.position = new Vector3(pole.transform.position.x, rigid.position.y, 0);
        if (pole.poleType == PolePlatform.PoleType.Dance)
        {
            rigid.velocity = Vector3.zero;
            return;
        }
        rigid.velocity = Vector3.down * pole.GetPoleSpeedMultiplier();
        if (Physics.Raycast(rigid.position + Vector3.up * 0.1f, Vector3.down, 0.2f, control.groundLayerMask))
            ExitPole();
    }

    /// <summary>
    /// Launches the runner with the pole's exit force; the move force stays off until it lands.
    /// </summary>
    public void ExitPole()
    {
        control.SetAnimBool("OnPole", false);
        control.UpdateState(PlayerState.OnAir);
        control.SetMoveDirection(pole.GetExitDirection());
        control.UpdateRotation();
        control.ResetVelocity();
        control.AddForce(pole.GetExitForce(), ForceMode.Impulse);
        control.UpdateLastJumpTime();
        control.DisableMoveForce();
        following = false;
    }
}
