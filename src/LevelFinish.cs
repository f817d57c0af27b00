/*
 * Exposes a level end's finish direction and, for teleport finishes, the point and direction the
 * player is sent to.
 */
using UnityEngine;

public class LevelFinish : MonoBehaviour
{
    [SerializeField]
    private bool isTeleportFinish;
    [SerializeField]
    private Transform teleportPosition;
    [SerializeField]
    private Vector3 teleportDirection;
    
    public Vector3 finishDirection;

    public Vector3 GetFinishDirection()
    {
        return finishDirection;
    }

    public Vector3 GetTeleportPosition()
    {
        return teleportPosition.position;
    }

    public bool IsTeleportFinish()
    {
        return isTeleportFinish;
    }

    public Vector3 GetTeleportDirection()
    {
        return teleportDirection;
    }
}
