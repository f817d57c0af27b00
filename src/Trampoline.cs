/*
 * Gives a trampoline's launch vector and horizontal move direction, and precomputes three landing
 * paths by simulation from the top middle, right and left edges of its BoxCollider.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trampoline : PlatformBase
{
    [Range(0, 60)]
    public int jumpPower;
    public Vector3 jumpDirection;
    /// <summary>
    /// After CalculatePaths holds the middle, right and left paths in that order.
    /// </summary>
    public List<List<Vector3>> paths = new List<List<Vector3>>();

    public Vector3 GetJumpDirection()
    {
        // jumpPower scales the direction, e.g. (0,1,0) at power 20 gives (0,20,0).
        return jumpDirection * jumpPower;
    }

    public Vector3 GetMoveDirection()
    {
        // Zero x counts as right.
        return jumpDirection.x < 0 ? Vector3.left : Vector3.right;
    }

    public void CalculatePaths()
    {
        paths.Clear();
        
        BoxCollider bCol = GetComponent<BoxCollider>();
        float yOffset = 0.5f;
        // Half the collider height, scaled by its own and its parent's y scale, lifts the start to
        // the top face; a parent transform must exist.
        Vector3 startPosition = bCol.transform.position + bCol.center + Vector3.up * bCol.size.y * yOffset * bCol.transform.localScale.y * bCol.transform.parent.localScale.y;
        // Half the scaled width along x gives the right edge, and the negated offset the left.
        Vector3 simulationRight = startPosition + Vector3.right * bCol.size.x * bCol.transform.localScale.x * bCol.transform.parent.localScale.x * yOffset;
        Vector3 simulationLeft = startPosition + Vector3.right * bCol.size.x * bCol.transform.localScale.x * bCol.transform.parent.localScale.x * -yOffset;
        
        paths.Add(PhysicsSimulation.Instance.TrampolineSimulation(startPosition, this));
        // Resets the simulated player between runs so each path starts fresh.
        PhysicsSimulation.Instance.ResetPlayer();
        paths.Add(PhysicsSimulation.Instance.TrampolineSimulation(simulationRight, this));
        PhysicsSimulation.Instance.ResetPlayer();
        paths.Add(PhysicsSimulation.Instance.TrampolineSimulation(simulationLeft, this));
        PhysicsSimulation.Instance.ResetPlayer();
    }

    public void ResetPath()
    {
        paths.Clear();
    }


    private void OnDrawGizmos()
    {
    }
}
