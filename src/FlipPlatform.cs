using UnityEngine;

/// <summary>
/// A solid ground segment that multiplies the speed of a runner on it; the runner divides the
/// same factor back out when it leaves, so it must not be 0.
/// </summary>
public class FlipPlatform : MonoBehaviour
{
    [SerializeField]
    private float speedMultiplier = 1f;

    public float GetSpeedMultipler()
    {
        return speedMultiplier;
    }
}
