/*
 * Shared base for platforms, with an exit direction and a flag for disabling x velocity.
 */
using UnityEngine;

public class PlatformBase : MonoBehaviour
{
    public bool disabledXVelocity;
    public Vector3 exitDirection;

    public Vector3 GetExitDirection()
    {
        return exitDirection;
    }
}
