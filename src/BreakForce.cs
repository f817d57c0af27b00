using UnityEngine;

/// <summary>
/// The direction is a velocity change given to the runner as is, so its length is the speed
/// added.
/// </summary>
public class BreakForce : MonoBehaviour
{
    [SerializeField]
    private Vector3 breakDirection;

    public Vector3 GetBreakDirection()
    {
        return breakDirection;
    }
}
