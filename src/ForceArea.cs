using UnityEngine;

/// <summary>
/// An area that multiplies the speed and jump power of a runner in it (see
/// Controller.ApplyAreaForce) until the runner leaves it. Neither multiplier may be 0, since the
/// reset divides by them.
/// </summary>
public class ForceArea : MonoBehaviour
{
    [SerializeField]
    private float speedMultiplier = 1f;
    [SerializeField]
    private float jumpMultiplier = 1f;
    [SerializeField]
    private bool wallDirectionUpdate;

    public void ApplyAreaForce(Controller control)
    {
        control.ApplyAreaForce(speedMultiplier, jumpMultiplier, wallDirectionUpdate);
    }

    private void OnTriggerExit(Collider other)
    {
        var control = other.GetComponent<Controller>();
        if (control != null)
            control.ResetAreaForce();
    }
}
