using UnityEngine;

/// <summary>
/// On the main camera: follows the target a little ahead in its camera direction, plus offset,
/// and stays zDistance in front of the race plane (z = -zDistance).
/// </summary>
public class CameraFollower : MonoBehaviour
{
    [SerializeField]
    private Controller target;
    [SerializeField]
    private Vector3 offset;
    [SerializeField]
    private float zDistance = 10f;

    private void LateUpdate()
    {
        var position = target.transform.position + target.GetCamDirection() + offset;
        position.z = -zDistance;
        transform.position = position;
    }

    public void ChangeZDistance(float distance)
    {
        zDistance = distance;
    }
}
