using UnityEngine;

/// <summary>
/// Has no members: a runner on a ladder leaves it when it touches this trigger.
/// </summary>
public class LadderExit : MonoBehaviour
{

}
