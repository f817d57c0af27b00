using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level tool: predicts the path a runner takes after a platform's launch by stepping a spare
/// runner with the physics engine by hand. The simulation runner is a full Controller kept out of
/// the race (never playing), so its own updates and trigger handlers stay idle and only the
/// Simulate* calls move it. Physics.Simulate steps the whole scene, so run the tools outside a
/// race.
/// </summary>
public class PhysicsSimulation : MonoBehaviour
{
    public static PhysicsSimulation Instance;

    [SerializeField] private Controller simulationPlayer;

    private const float MaxSimulationTime = 4f;
    private const float GroundCheckDistance = 0.1f;

    private Vector3 parkPosition;

    private void Awake()
    {
        Instance = this;
        parkPosition = simulationPlayer.transform.position;
    }

    public List<Vector3> TrampolineSimulation(Vector3 start, Trampoline trampoline)
    {
        PlaceAt(start);
        simulationPlayer.SetMoveDirection(trampoline.GetMoveDirection());
        // As on a real trampoline: arriving at running speed, or with the whole flight set by the
        // trampoline when it disables the x velocity.
        if (trampoline.disabledXVelocity)
        {
            simulationPlayer.ResetVelocity();
            simulationPlayer.DisableMoveForceSimulate();
        }
        else
        {
            simulationPlayer.SimulationStartVel();
        }
        simulationPlayer.TrampolineSimulate(trampoline.GetJumpDirection());
        return Simulate("Trampoline " + trampoline.name, start);
    }

    public List<Vector3> PoleSimulation(Vector3 start, PolePlatform pole)
    {
        return ExitForceSimulation("Pole " + pole.name, start, pole, pole.GetExitForce());
    }

    public List<Vector3> RopeSimulation(Vector3 start, Rope rope)
    {
        // A spawned rope part carries its template's settings; the template is asked when known.
        Rope source = rope.GetParentRope() != null ? rope.GetParentRope() : rope;
        return ExitForceSimulation("Rope " + rope.name, start, source, source.GetExitForce());
    }

    /// <summary>
    /// A pole or rope lets go: the exit force as an impulse, the move force off until landing.
    /// </summary>
    private List<Vector3> ExitForceSimulation(string label, Vector3 start, PlatformBase platform, Vector3 exitForce)
    {
        PlaceAt(start);
        simulationPlayer.SetMoveDirection(GetExitDirection(platform));
        simulationPlayer.AddSimulationForce(exitForce, ForceMode.Impulse);
        simulationPlayer.DisableMoveForceSimulate();
        return Simulate(label, start);
    }

    public List<Vector3> SliderSimulation(Vector3 start, SlidePlatform slide)
    {
        PlaceAt(start);
        simulationPlayer.SetMoveDirection(GetExitDirection(slide));
        simulationPlayer.SimulationStartVel();
        return Simulate("Slide " + slide.name, start);
    }

    public List<Vector3> SwingSimulation(Vector3 start, Swing swing)
    {
        PlaceAt(start);
        simulationPlayer.SetMoveDirection(GetExitDirection(swing));
        simulationPlayer.SwingJumpSimulate(swing.GetExitForce());
        simulationPlayer.DisableMoveForceSimulate(swing.GetExitGravity());
        return Simulate("Swing " + swing.name, start);
    }

    /// <summary>
    /// Puts the simulation runner back where it was parked, at rest and on the ground.
    /// </summary>
    public void ResetPlayer()
    {
        simulationPlayer.transform.position = parkPosition;
        simulationPlayer.ResetVelocity();
        simulationPlayer.ResetDisabledForces();
        simulationPlayer.UpdateState(PlayerState.OnGround);
    }

    private void PlaceAt(Vector3 start)
    {
        simulationPlayer.transform.position = start;
        simulationPlayer.ResetVelocity();
        simulationPlayer.ResetDisabledForces();
    }

    private Vector3 GetExitDirection(PlatformBase platform)
    {
        return platform.GetExitDirection().x < 0 ? Vector3.left : Vector3.right;
    }

    /// <summary>
    /// Steps the launched runner at the fixed step and records its positions, the start first.
    /// It stops when the runner, once in the air, touches ground or falls back to the height it
    /// took off from, or after MaxSimulationTime.
    /// </summary>
    private List<Vector3> Simulate(string label, Vector3 start)
    {
        simulationPlayer.UpdateState(PlayerState.OnAir);
        Rigidbody rigid = simulationPlayer.GetRigidbody();
        List<Vector3> path = new List<Vector3> { start };
        float step = Time.fixedDeltaTime;
        float takeOffHeight = start.y;
        bool airborne = false;

        bool autoSimulation = Physics.autoSimulation;
        Physics.autoSimulation = false;
        for (float time = 0; time < MaxSimulationTime; time += step)
        {
            simulationPlayer.SimulatePhysics(step);
            Physics.Simulate(step);
            Vector3 position = simulationPlayer.transform.position;
            path.Add(position);

            bool grounded = IsGrounded(position, out RaycastHit hit);
            // A slide under the runner gives its power as in the game.
            simulationPlayer.GetComponent<StateManager>().UpdateSlide(grounded ? hit.collider.GetComponent<SlidePlatform>() : null);
            if (!airborne)
            {
                // A slide starts on the ground: the flight begins where the runner leaves it.
                if (grounded)
                {
                    takeOffHeight = position.y;
                    continue;
                }
                airborne = true;
            }
            if (grounded || (rigid.velocity.y < 0 && position.y <= takeOffHeight))
                break;
        }
        Physics.autoSimulation = autoSimulation;

        LogPath(label, path);
        return path;
    }

    /// <summary>
    /// A short ray down from just above the feet (the runner's pivot).
    /// </summary>
    private bool IsGrounded(Vector3 position, out RaycastHit hit)
    {
        return Physics.Raycast(position + Vector3.up * GroundCheckDistance, Vector3.down, out hit, GroundCheckDistance * 2, simulationPlayer.groundLayerMask);
    }

    /// <summary>
    /// The platforms keep their paths private, so each result is summed up in the log.
    /// </summary>
    private void LogPath(string label, List<Vector3> path)
    {
        Vector3 highest = path[0];
        foreach (Vector3 point in path)
        {
            if (point.y > highest.y)
                highest = point;
        }
        Debug.Log($"Jump path {label}: {path.Count} points, start {path[0]}, highest {highest}, end {path[path.Count - 1]}");
    }
}
