/*
 * An empty component with no members; it only marks the objects it is attached to.
 */
using UnityEngine;

public class RopeExit : MonoBehaviour
{

}
