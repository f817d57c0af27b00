/*
 * Configures a pole platform and precomputes a path for the player jumping onto it, using the
 * shared physics simulation. The pole runs from the transform up by the collider's height times
 * the local y scale, and jumpRange picks the fraction along it. The simulated player is reset
 * after each run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolePlatform : PlatformBase
{
    [Range(0, 1f)]
    public float jumpRange = 0.5f;

    public PoleType poleType;
    public enum PoleType { Fire, Dance }

    public float downGravity;

    [SerializeField]
    private Vector3 exitForce;

    List<Vector3> jumpPath = new List<Vector3>();

    private BoxCollider coll;
    public BoxCollider Coll
    {
        get
        {
            // The BoxCollider is fetched on first use and then cached.
            if (coll == null)
            {
                coll = GetComponent<BoxCollider>();
            }
            return coll;
        }
        set { coll = value; }
    }

    public float GetPoleSpeedMultiplier()
    {
        return downGravity;
    }

    public Vector3 GetExitForce()
    {
        return exitForce;
    }
    
    public void CalculateJumpPath()
    {
        jumpPath = PhysicsSimulation.Instance.PoleSimulation(GetJumpPosition(), this);
        // Resetting puts the simulated player back so the next simulation starts clean.
        PhysicsSimulation.Instance.ResetPlayer();
    }

    public void ResetPath()
    {
        jumpPath.Clear();
    }

    private Vector3 GetJumpPosition()
    {
        Vector3 dir = GetFinishPosition() - GetStartPosition();
        // E.g. jumpRange 0.5 with collider height 2 and y scale 3 gives a point 3 units above the
        // base.
        return GetStartPosition() + dir * jumpRange;
    }   
    private Vector3 GetStartPosition()
    {
        return transform.position;
    }
    private Vector3 GetFinishPosition()
    {
        // Only this object's own y scale is applied, not its parents'.
        float scaleSizeDiff = Coll.size.y * transform.localScale.y;
        return GetStartPosition() + Vector3.up * scaleSizeDiff;
    }

    private void OnDrawGizmos()
    {
    }   
}
