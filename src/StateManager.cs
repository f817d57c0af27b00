using UnityEngine;

/// <summary>
/// Works out the runner's ground, air and wall states from raycasts; platform states are left to
/// their own controllers.
/// </summary>
public class StateManager : MonoBehaviour
{
    private Controller control;
    private CapsuleCollider coll;
    private float multiplierBeforeSlide = 1;

    void Awake()
    {
        control = GetComponent<Controller>();
        coll = GetComponent<CapsuleCollider>();
    }

    public void UpdatePlayerState()
    {
        PlayerState state = control.GetState();
        if (state == PlayerState.OnZipline || state == PlayerState.OnLadder || state == PlayerState.OnPole ||
            state == PlayerState.OnRope || state == PlayerState.OnSwing)
            return;

        // A short ray from just above the feet. Right after a jump the ray still hits the ground, so
        // an airborne runner lands only once IsJumped reports the jump is older than 0.1 s.
        bool grounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit hit, 0.2f, control.groundLayerMask)
                        && (state == PlayerState.OnGround || control.IsJumped());
        if (grounded)
        {
            if (state != PlayerState.OnGround)
                Land();
            UpdateSlide(hit.collider.GetComponent<SlidePlatform>());
            return;
        }
        UpdateSlide(null);

        // Airborne: a wall ahead of the body centre makes it a climb, up while rising and down while
        // falling.
        Vector3 center = transform.position + Vector3.up * coll.height * 0.5f;
        bool onWall = Physics.Raycast(center, control.GetMoveDirection(), coll.radius + 0.1f, control.groundLayerMask);
        PlayerState newState = PlayerState.OnAir;
        if (onWall)
            newState = control.GetRigidbody().velocity.y > 0 ? PlayerState.ClimbingUp : PlayerState.ClimbingDown;
        if (newState == state)
            return;
        // The slower climb gravity ramps from the moment the runner starts sliding down.
        if (newState == PlayerState.ClimbingDown)
            control.UpdateClimbTime();
        control.UpdateState(newState);
        control.SetAnimBool("OnGround", false);
        control.SetAnimBool("OnWall", onWall);
    }

    private void Land()
    {
        // CheckFirstTouch only acts while the state is still OnAir, so it runs before the change.
        control.CheckFirstTouch();
        // The platform just left can be taken again.
        control.ResetLastPlatform();
        // The double jump comes back, except while an area force keeps it spent.
        control.SetDoubleJumpState(control.IsAreaForceApplyed());
        control.SetAnimBool("isJumped", false);
        control.SetAnimBool("OnWall", false);
        control.SetAnimBool("OnGround", true);
        control.UpdateState(PlayerState.OnGround);
    }

    /// <summary>
    /// The slide's power is extra speed on top of the runner's own; PhysicsSimulation applies it
    /// here too. The animator's isSliding bool marks the slide, so a ResetPlayer (which clears it
    /// and sets the multiplier to 1) leaves nothing to restore.
    /// </summary>
    public void UpdateSlide(SlidePlatform slide)
    {
        bool sliding = control.GetAnimBool("isSliding");
        if (slide != null)
        {
            if (!sliding)
            {
                multiplierBeforeSlide = control.GetSpeedMultiplier();
                control.SetAnimBool("isSliding", true);
            }
            control.SetSpeedMultiplier(multiplierBeforeSlide + slide.GetSlidePower(transform.position) / control.GetMoveSpeed());
        }
        else if (sliding)
        {
            control.SetAnimBool("isSliding", false);
            control.SetSpeedMultiplier(multiplierBeforeSlide);
        }
    }
}
