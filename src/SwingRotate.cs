/*
 * Swings a transform back and forth about z between startEular.z and finishEular.z, with speed
 * shaped by a curve. It also predicts swing timing by replaying the same stepping without moving
 * anything. Rotate is a coroutine that steps the angle each frame toward targetAngle, snaps to it
 * once the angle passes, flips direction and starts itself again. It waits while the application
 * is paused. CalculateStopTime and CalculateFulltime run that stepping with the current frame time
 * to estimate the seconds until a stop angle and for a full back-and-forth. Jump paths come from
 * PhysicsSimulation, starting from a point offset around the child Swing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwingRotate : MonoBehaviour
{
    public Vector3                  startEular;
    public Vector3                  finishEular;
    public float                    speed;
    public AnimationCurve           speedCurve;
    /// <summary>
    /// Sign of the rotation step; Rotate flips it after each half swing. Start treats 1 as heading
    /// to startEular.z and any other value as heading to finishEular.z.
    /// </summary>
    public int                      startDirection;
    public Swing SwingPart
    {
        get
        {
            if(swingPart == null)
            {
                swingPart = GetComponentInChildren<Swing>();
            }
            return swingPart;
        }
        set
        {
            swingPart = value;
        }
    }
    
    
    private float targetAngle;
    /// <summary>
    /// Seconds for one full back-and-forth, added up once in Start.
    /// </summary>
    private float fullTurnTime;
    private float swingSpeed;
    private bool isPaused;
    List<Vector3> jumpPath = new List<Vector3>();
    private Swing  swingPart;
    /// <summary>
    /// The jump offset is rotated by jumpRange*180 degrees, so the range -1..1 covers a full turn.
    /// </summary>
    [Range(-1f, 1f)]
    public float jumpRange;

    // Start is called before the first frame update
    void Start()
    {
        SwingPart = GetComponentInChildren<Swing>();

        if (startDirection == 1)
            targetAngle = startEular.z;
        else
            targetAngle = finishEular.z;
        
        CalculateFulltime();
        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        // The half swing ends once the angle has passed targetAngle in the direction of travel.
        // With direction 1 and target 30, any angle above 30 ends it.
        bool loopFinished = (GetZEuler(transform.eulerAngles)-targetAngle)* startDirection > 0;
        while (!loopFinished)
        {
            swingSpeed = SwingSpeed(transform.eulerAngles);
            // This tests the angle before the frame's step, so the loop takes one step past the
            // target. The snap below removes that overshoot.
            loopFinished = (GetZEuler(transform.eulerAngles)-targetAngle) * startDirection > 0;
            transform.eulerAngles += Vector3.forward*startDirection*swingSpeed*Time.deltaTime;
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => !isPaused);
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => !isPaused);
        // Snaps to the exact bound and clears x and y, so the next half swing starts from the
        // bound.
        transform.eulerAngles = new Vector3(0,0, targetAngle);
        startDirection *= -1;
        targetAngle = targetAngle == finishEular.z ? startEular.z : finishEular.z;
        StartCoroutine(Rotate());
    }
    
    public int SwingDirection()
    {
        return startDirection;
    }

    public float GetSwingPosition()
    {
        float startAngle = GetZEuler(transform.eulerAngles);
        // Divides by whichever bound is positive. For a swing between -30 and 30, angle 15 gives
        // 0.5 and -30 gives -1.
        float finishAngle = finishEular.z > 0 ? finishEular.z : startEular.z;

        return startAngle / finishAngle;
    }

    private float SwingSpeed(Vector3 euler)
    {
        // The curve input is the signed angle as a fraction of startEular.z. Example: angle 15
        // with startEular.z 30 gives 0.5.
        float speedCeof = GetZEuler(euler) / startEular.z;
        return speedCurve.Evaluate(speedCeof)*speed;
    }

    float GetZEuler(Vector3 euler)
    {
        var eulerZ = euler.z;
        // Maps Unity's 0..360 euler range into -180..180, so tilts on the other side of upright
        // compare as negative.
        if (eulerZ > 180)
            eulerZ -= 360;
        return eulerZ;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
    }
    
    public SwingStopData CalculateStopTime()
    {
        // A rightward Swing exit direction stops at the negative bound; otherwise it stops at the
        // positive bound.
        var stopAngle = SwingPart.GetExitDirection().x > 0 ? GetNegativeStopPosition() : GetPozitiveStopPosition();
        Vector3 currentEuler = transform.eulerAngles;
        int currentSwingDirection = startDirection;
        var simTime = 0f;
        // If the stop bound is not the current target, the half swing to the target is simulated
        // first. The direction is then flipped for the leg to the stop bound.
        if (stopAngle != targetAngle)
        {
             simTime += Simulate(currentEuler, targetAngle, currentSwingDirection);
            
            currentEuler = new Vector3(0, 0, targetAngle);
            currentSwingDirection *= -1;
        }
        
        simTime += Simulate(currentEuler, stopAngle, currentSwingDirection);

        return new SwingStopData(stopAngle, simTime, fullTurnTime);
    }

    private float Simulate(Vector3 currentEuler, float targetAngle, int currentDirection)
    {
        var simTime = 0f;
        bool loopFinished = (GetZEuler(currentEuler)-targetAngle)* currentDirection > 0;
        while (!loopFinished)
        {
            // Each step uses the current frame's deltaTime, so the estimate depends on the frame
            // time when it is called.
            swingSpeed = SwingSpeed(currentEuler);
            loopFinished = (GetZEuler(currentEuler)-targetAngle) * currentDirection > 0;
            
            currentEuler += Vector3.forward * currentDirection * swingSpeed * Time.deltaTime;
            
            simTime += Time.deltaTime;
        }

        return simTime;
    }

    private void CalculateFulltime()
    {
        // Simulates both legs from bound to bound, starting with the leg toward the current
        // target, and adds them into fullTurnTime, which begins at 0.
        var direction = 0;
        var euler = Vector3.zero;
        var target = targetAngle;
        if (target == finishEular.z)
        {
            euler = startEular;
            direction = -1;
        }
        else
        {
            euler = finishEular;
            direction = 1;
        }

        fullTurnTime += Simulate(euler, target, direction);

        if (target == finishEular.z)
        {
            euler = finishEular;
            direction = 1;
            target = startEular.z;
        }
        else
        {
            euler = startEular;
            direction = -1;
            target = finishEular.z;
        }
        fullTurnTime += Simulate(euler, target, direction);
    }

    private float GetNegativeStopPosition()
    {
        if (startEular.z < 0)
            return startEular.z;
        else
            return finishEular.z;
    }

    private float GetPozitiveStopPosition()
    {
        if (startEular.z > 0)
            return startEular.z;
        else
            return finishEular.z;
    }
    
    
    public void CalculateJumpPath()
    {
        // The simulated player is reset right after the path is taken, so the next simulation
        // starts from a fresh state.
        jumpPath = PhysicsSimulation.Instance.SwingSimulation(GetJumpPosition(), SwingPart);
        PhysicsSimulation.Instance.ResetPlayer();
    }

    public void ResetPath()
    {
        jumpPath.Clear();
    }

    Vector3 GetJumpPosition()
    {   
        // The offset sits below the Swing and slightly to the side. jumpRange 0.5 rotates it 90
        // degrees about z.
        var rotateDistance = new Vector3(-0.3f, -0.5f, 0);
        
        return SwingPart.transform.position + Quaternion.Euler(0,0, jumpRange*180)*rotateDistance;
    }
    
    private void OnDrawGizmos()
    {
       
    }
}

/// <summary>
/// Result of CalculateStopTime: the bound the swing will stop at, the seconds until it gets there,
/// and the full-turn time.
/// </summary>
public class SwingStopData
{
    public float stopAngle;
    public float stopTime;
    public float fullTurnTime;

    public SwingStopData(float angle, float time, float turnTime)
    {
        stopAngle = angle;
        stopTime = time;
        fullTurnTime = turnTime;
    }
}
