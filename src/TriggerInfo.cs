/*
 * Inspector-set flags that describe a trigger, such as optional, trap, double jump or swing, plus
 * a cooldown time for swing triggers.
 */
using UnityEngine;

public class TriggerInfo : MonoBehaviour
{
    public bool isOptional;
    public bool isDelayedJump;
    public bool isMinDelayed;
    public bool isClimbingUp;
    public bool isPerfectClimbingUp;
    public bool isBestWay;
    public bool isDoubleJump;
    public bool isTrap;
    public bool suddenFirstJumpWhenDoubleJump;
    
    public bool isSwing;
    public float swingCooldownTime;
}
