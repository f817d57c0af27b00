/*
 * Gives a slide's speed power, optionally scaled by how far the player is from the finish, and
 * precomputes an entry path by simulation. The entry point comes from casting down onto this
 * object's layer at enterRange of the way between the two distance transforms. simulationEnabled
 * records whether that cast hit a SlidePlatform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SlidePlatform : PlatformBase
{
    [Range(0, 1f)]
    public float enterRange = 0.5f;

    public float slideSpeedPower;
    public bool useDistancePower;
    public float distancePower = 1;
    
    [HideInInspector]
    public Transform distanceStartTransform;
    [HideInInspector]
    public Transform distanceFinishTransform;

    List<Vector3> jumpPath = new List<Vector3>();

    private bool simulationEnabled;

    public float GetSlidePower(Vector3 playerPosition)
    {
        if (!useDistancePower)
        {
            return slideSpeedPower;
        }

        //calculate the path lenght 
        //distance to finish devided by path lenght to get value between 0 - 1

        float pathLenght = (distanceFinishTransform.position - distanceStartTransform.position).magnitude;
        // Straight-line distance to the finish, not the distance along the slide.
        float dotLenght = (distanceFinishTransform.position - playerPosition).magnitude;

        // Remaining fraction clamped to 0..1, e.g. 3 of 10 units left gives 0.3; at the start it
        // is 1 and at the finish 0.
        float m = Mathf.Clamp(dotLenght, 0, pathLenght) / pathLenght;
        print(m);
        
        return m * slideSpeedPower * distancePower;
    }

    public void CalculateJumpPath()
    {
        jumpPath = PhysicsSimulation.Instance.SliderSimulation(GetEnterPosition(), this);
        PhysicsSimulation.Instance.ResetPlayer();
    }

    public void ResetPath()
    {
        jumpPath.Clear();
    }

    private Vector3 GetEnterPosition()
    {
        // Without both transforms there is nothing to sample, so simulation is turned off and zero
        // returned.
        if(distanceFinishTransform == null || distanceStartTransform == null)
        {
            simulationEnabled = false;
            return Vector3.zero;
        }

        Vector3 dir = distanceFinishTransform.position - distanceStartTransform.position;
        Vector3 simulationPoint = distanceStartTransform.position + dir * enterRange;
        Vector3 enterPoint = Vector3.zero;

        // Casts from one unit above the sample point and only against this object's layer.
        if (Physics.Raycast(simulationPoint + Vector3.up, Vector3.down, out RaycastHit hit, Mathf.Infinity, 1 << gameObject.layer))
        {
            // A hit on the layer that is not a slide still disables simulation.
            if (hit.collider.GetComponent<SlidePlatform>())
            {
                simulationEnabled = true;
                enterPoint = hit.point;
            }
            else
            {  
                simulationEnabled = false;
            }
        }
        else
        {
            simulationEnabled = false;
        }

        // Stays zero when nothing usable was hit.
        return enterPoint;
    }
    
    private void OnDrawGizmos()
    {
    }
}
