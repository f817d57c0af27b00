/*
 * A rope segment that asks its parent RopeSpawn for closest parts and start and finish points, can
 * be pushed through its Rigidbody, and precomputes a jump path by simulation. Segments can link to
 * a parent rope, and the exit force can be changed at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rope : PlatformBase
{
    [Range(0, 1f)]
    public float jumpRange = 0.5f;

    [SerializeField]
    private Vector3 exitForce;

    List<Vector3> jumpPath = new List<Vector3>();

    public Rope parentRope;
    public float ropeMultiplier;

    private RopeSpawn ropeManager;
    private Rigidbody rigid;

    public RopeSpawn RopeManager
    {
        // Searches parents for the RopeSpawn on first use and caches it.
        get
        {
            if (ropeManager == null)
            {
                ropeManager = GetComponentInParent<RopeSpawn>();
            }
            return ropeManager;
        }
        set { ropeManager = value; }
    }

    private void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        RopeManager = GetComponentInParent<RopeSpawn>();
    }

    public float GetRopeSpeedMultiplier()
    {
        return ropeMultiplier;
    }

    public Vector3 GetExitForce()
    {
        return exitForce;
    }

    public void SetExitForce(Vector3 force)
    {
        exitForce = force;
    }

    public void SetParentRope(Rope parent)
    {
        parentRope = parent;
    }

    public Rope GetParentRope()
    {
        return parentRope;
    }

    public Rope GetClosestRope(Controller player)
    {
        return RopeManager.GetClosestRopePart(player.transform.position);
    }
    
    public void AddForce(Vector3 forceDirection)
    {
        // Pushes only while the segment moves at 1.5 units per second or slower, so repeated calls
        // cannot keep speeding it up.
        if (rigid.velocity.magnitude > 1.5f)
        {
            return;
        }

        rigid.AddForce(forceDirection * 500f);
    }

    public void CalculateJumpPath()
    {
        jumpPath = PhysicsSimulation.Instance.RopeSimulation(GetJumpPosition(), this);
        // Resets the simulated player so later simulations start clean.
        PhysicsSimulation.Instance.ResetPlayer();
    }

    public void ResetPath()
    {
        jumpPath.Clear();
    }

    private Vector3 GetJumpPosition()
    {
        Vector3 dir = RopeManager.GetFinishPosition() - RopeManager.GetStartPosition();
        // jumpRange is the fraction from the spawner's start to its finish, e.g. 0.5 is the
        // midpoint.
        return RopeManager.GetStartPosition() + dir * jumpRange;
    }

    private void OnDrawGizmos()
    {
    }   
}
