using UnityEngine;

/// <summary>
/// A marker on the track that turns a runner passing it to moveDirection.
/// </summary>
public class DirectionCheck : MonoBehaviour
{
    [SerializeField]
    private Vector3 moveDirection;

    public Vector3 MoveDirection => moveDirection;
}
