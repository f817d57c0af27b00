/*
 * Moves the player to a set point and gives them a new move direction.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    [SerializeField]
    private Transform teleportPosition;
    [SerializeField]
    private Vector3 exitDirection;
        
    public void TeleportPlayer(Controller player)
    {
        player.SetMoveDirection(exitDirection);
        player.transform.position = teleportPosition.position;
    }    
}
