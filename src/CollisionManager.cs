/*
 * Routes the character's physics contacts to the matching movement controller or gameplay object.
 * OnTriggerEnter and OnTriggerStay test the touched collider for one component kind after another,
 * act on the first match whose condition holds, and return, so the order of checks sets priority.
 * A match whose condition fails falls through to the later checks. Both trigger handlers do
 * nothing while the Controller's isGamePlaying is false. The collision handlers apply a
 * FlipPlatform speed multiplier on contact and its inverse on separation. The component fields are
 * overwritten on every event and read only within it.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
    private Controller control;
    private ZiplineControl ziplineControl;
    private PoleControl poleControl;
    private LadderControl ladderControl;
    private RopeControl ropeControl;
    private SwingControl swingControl;

    private LevelFinish levelFinish;
    private Teleport teleporter;
    private DirectionCheck directionCheck;
    private ForceArea forceArea;
    private BreakForce breakForce;
    private PolePlatform poleObject;
    private Rope rope;
    private RopeExit ropeExit;
    private LadderExit ladderExit;
    private Coin coin;
    private Trampoline trampoline;
    private Zipline zipline;
    private LadderPlatform ladder;
    private Swing swing;
    private FlipPlatform flipPlatform;

    /// <summary>
    /// Every handler depends on the Controller and the movement controllers found here, so all of
    /// them must sit on this same GameObject.
    /// </summary>
    private void Awake()
    {
        control = GetComponent<Controller>();
        ziplineControl = GetComponent<ZiplineControl>();
        poleControl = GetComponent<PoleControl>();
        ladderControl = GetComponent<LadderControl>();
        ropeControl = GetComponent<RopeControl>();
        swingControl = GetComponent<SwingControl>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!control.isGamePlaying)
            return;
        //Lap Check
        levelFinish = other.GetComponent<LevelFinish>();
        if (levelFinish)
        {
            // A lap only counts when moving along the finish direction. For example, a move of
            // (1,0,0) against a finish of (1,0,0) gives 1 and finishes the lap, while a finish of
            // (-1,0,0) gives -1, so crossing backwards falls through to the other checks.
            if (Vector3.Dot(control.GetMoveDirection().normalized, levelFinish.GetFinishDirection()) > 0)
            {
                control.OnLapFinished(levelFinish);
                return;
            }
        }

        coin = other.gameObject.GetComponent<Coin>();
        // AI players do not collect coins; for them a coin collider falls through to the later
        // checks.
        if (coin && !control.isAIPlayer)
        {
            control.UpdateCointCount();
            coin.PoolCoin();
            return;
        }

        directionCheck = other.GetComponent<DirectionCheck>();
        // The direction is only replaced when it differs, and never during a zipline ride, so a
        // DirectionCheck cannot turn a character off the zipline's path.
        if (directionCheck && control.GetMoveDirection() != directionCheck.MoveDirection &&
            control.GetState() != PlayerState.OnZipline)
        {
            control.SetMoveDirection(directionCheck.MoveDirection);
            return;
        }

        trampoline = other.gameObject.GetComponent<Trampoline>();
        // A trampoline does nothing unless the controller reports a jump; otherwise the check
        // falls through.
        if (trampoline && control.IsJumped())
        {
            // In this mode the character takes the trampoline's direction, goes airborne, loses
            // its velocity and move force before the jump, so the launch is not mixed with its
            // earlier motion.
            if (trampoline.disabledXVelocity)
            {
                control.SetMoveDirection(trampoline.GetMoveDirection());
                control.UpdateState(PlayerState.OnAir);
                control.ResetVelocity();
                control.DisableMoveForce();
            }

            control.TrampolineJump(trampoline.GetJumpDirection());
            return;
        }

        forceArea = other.gameObject.GetComponent<ForceArea>();
        if (forceArea)
        {
            forceArea.ApplyAreaForce(control);
            return;
        }

        breakForce = other.gameObject.GetComponent<BreakForce>();
        if (breakForce)
        {
            control.AddForce(breakForce.GetBreakDirection(), ForceMode.VelocityChange);
            return;
        }

        poleObject = other.gameObject.GetComponent<PolePlatform>();
        // The state check keeps a character already on a pole from restarting it each time it
        // enters another pole trigger.
        if (poleObject != null && control.GetState() != PlayerState.OnPole)
        {
            poleControl.StartPole(poleObject);
            return;
        }

        rope = other.gameObject.GetComponent<Rope>();
        if (rope && control.GetState() != PlayerState.OnRope)
        {
            // The rope chooses which of its parts this controller grabs, and RopeControl starts
            // from that part.
            ropeControl.StartRope(rope.GetClosestRope(control));
            return;
        }

        ropeExit = other.gameObject.GetComponent<RopeExit>();
        if (ropeExit && control.GetState() == PlayerState.OnRope)
        {
            ropeControl.ExitRope();
            return;
        }

        ladderExit = other.gameObject.GetComponent<LadderExit>();
        if (ladderExit && control.GetState() == PlayerState.OnLadder)
        {
            ladderControl.ExitLadder();
            return;
        }

        teleporter = other.GetComponent<Teleport>();
        if (teleporter)
        {
            teleporter.TeleportPlayer(control);
            return;
        }
    }

    /// <summary>
    /// Ziplines, ladders and swings are checked on every physics step while overlapping, so one can
    /// still start after the character's state changes even if it entered the trigger in another
    /// state.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (!control.isGamePlaying)
            return;
        zipline = other.gameObject.GetComponent<Zipline>();
        if (zipline && control.GetState() != PlayerState.OnZipline)
        {
            ziplineControl.StartZipline(zipline);
            return;
        }

        ladder = other.gameObject.GetComponent<LadderPlatform>();
        if (ladder && control.GetState() != PlayerState.OnLadder)
        {
            ladderControl.StartLadder(ladder);
            return;
        }

        swing = other.gameObject.GetComponent<Swing>();
        if (swing && control.GetState() != PlayerState.OnSwing)
        {
            // The Swing object is started before SwingControl takes it over.
            swing.StartSwing();
            swingControl.StartSwing(swing);
            return;
        }

        forceArea = other.gameObject.GetComponent<ForceArea>();
        // A ForceArea is applied on entry and again on every step the character stays inside it.
        if (forceArea)
        {
            forceArea.ApplyAreaForce(control);
            return;
        }

        ropeExit = other.gameObject.GetComponent<RopeExit>();
        if (ropeExit && control.GetState() == PlayerState.OnRope)
        {
            ropeControl.ExitRope();
            return;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // This and its exit are gated on being alive rather than on isGamePlaying, unlike the other
        // handlers, so an exit after the game has stopped still undoes the entry's multiplier.
        if (!control.IsPlayerAlive()) return;
        flipPlatform = collision.gameObject.GetComponent<FlipPlatform>();
        if (flipPlatform)
        {
            control.UpdateSpeedMultiplier(flipPlatform.GetSpeedMultipler());
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (!control.IsPlayerAlive())
            return;
        flipPlatform = collision.gameObject.GetComponent<FlipPlatform>();
        if (flipPlatform)
        {
            // The inverse undoes the multiplier applied on entry; for example, 2 on entry and 0.5
            // on exit give a net of 1.
            control.UpdateSpeedMultiplier(1 / flipPlatform.GetSpeedMultipler());
        }
    }
}
