/*
 * Holds a swing's exit force and gravity and forwards start, position and stop queries to the
 * SwingRotate found in its parents at Start.
 */
using UnityEngine;

public class Swing : PlatformBase
{
    public Vector3 exitForce;
    public float exitGravity;

    private SwingRotate rotator;

    private void Start()
    {
        rotator = GetComponentInParent<SwingRotate>();
    }

    public Vector3 GetExitForce()
    {
        return exitForce;
    }
    
    public float GetExitGravity()
    {
        return exitGravity;
    }

    public void StartSwing()
    {
        // Enabling the rotator lets its updates run, which sets the swing moving.
        rotator.enabled = true;
    }

    public float GetSwingPosition()
    {
        return rotator.GetSwingPosition();
    }

    public SwingStopData GetStopData()
    {
        return rotator.CalculateStopTime();
    }
}
