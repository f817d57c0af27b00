/*
 * Carries a Controller along a zipline and releases it at the end. StartZipline accepts a zipline
 * only if the player can interact, has not just used it, is not above the line and is at least 1.3
 * units away. It then boosts speed, sets the zipline state and animation, places the player 1.3
 * units off the line and starts a timed exit. The exit, whether by timer or by JumpOnZipline,
 * undoes the boost, adds an upward impulse and puts the player in the air. Coroutines stop when
 * the game finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZiplineControl : PlatformBase
{
    private Controller control;
    private float multiplier;

    void Awake()
    {
        control = GetComponent<Controller>();
        GameManager.GameFinishedEvent += OnGameFinished;
    }

    private void OnDestroy()
    {
        GameManager.GameFinishedEvent -= OnGameFinished;
    }

    private void OnGameFinished(GameManager.GameMode obj, int arg2)
    {
        StopAllCoroutines();
    }

    public void StartZipline(Zipline zipline)
    {
        if (!control.GetInteractionState())
            return;
        PlatformBase lastPlatform = control.GetLastPlatform();
        if (zipline == lastPlatform)
            return;
        Vector3 closestPoint = zipline.GetClosestPoint(transform.position);
        Vector3 dif = (transform.position - closestPoint);
        float minDistance = 1.3f;
        // Positive dif.y means the player is above the closest point on the line.
        if (dif.y > 0 || dif.magnitude < minDistance)
            return;     // reject by position
        control.UpdateSpeedMultiplier(zipline.GetZiplineMultiplier());
        control.UpdateState(PlayerState.OnZipline);
        control.SetMoveDirection(zipline.GetZiplineDirection());
        var zipline_direction = zipline.GetZiplineDirection().x > 0 ? Vector3.right : Vector3.left;
        control.UpdateRotation(zipline_direction);
        control.SetAnimBool("OnZipline", true);
        control.SetLastPlatform(zipline);

        // Ride time is the distance to the finish divided by move speed times the multiplier.
        // Example: 12 units at speed 4 with multiplier 1.5 takes 2 seconds.
        float secondsToExit = CalculateZiplineExit(zipline.GetFinishPosition(), closestPoint, zipline.GetZiplineMultiplier());
        // Kept so the exit can pass the inverse, 1/multiplier, to undo the boost.
        multiplier = zipline.GetZiplineMultiplier();
        StartCoroutine(ZiplineExit(secondsToExit));
        // Puts the player exactly 1.3 units from the line along its original offset, then sets z
        // to 0.
        dif = dif.normalized * minDistance;
        control.transform.position = closestPoint + dif;
        control.transform.position = new Vector3(control.transform.position.x, control.transform.position.y, 0);
        control.ResetAnimOffset();
    }

    private float CalculateZiplineExit(Vector3 finishPosition, Vector3 closestPosition, float ziplineMultiplier)
    { 
        return (finishPosition - closestPosition).magnitude / (control.GetMoveSpeed() * ziplineMultiplier);
    }

    private IEnumerator ZiplineExit(float exitTime)
    {
        yield return new WaitForSeconds(exitTime);
        control.UpdateSpeedMultiplier(1f / multiplier);
        UpdateDirection();
        control.SetAnimBool("OnZipline", false);
        control.UpdateState(PlayerState.OnAir);
        control.UpdatePlayerPosition();
        control.transform.position = new Vector3(control.transform.position.x, control.transform.position.y, 0);
    }

    private void UpdateDirection()
    {
        control.AddForce(Vector3.up * 3.5f, ForceMode.Impulse);
        // Keeps only the horizontal sense of the zipline direction, so the player leaves moving
        // straight left or right.
        if (Vector3.Dot(Vector3.right, control.GetMoveDirection()) > 0)
            control.SetMoveDirection(Vector3.right);
        else
            control.SetMoveDirection(Vector3.left);
    }

    public void JumpOnZipline()
    {
        // Cancels the pending timed exit so the exit steps do not run a second time.
        StopAllCoroutines();
        control.UpdateSpeedMultiplier(1f / multiplier);
        UpdateDirection();
        control.SetAnimBool("OnZipline", false);
        control.UpdateState(PlayerState.OnAir);
        control.UpdatePlayerPosition();
        control.transform.position = new Vector3(control.transform.position.x, control.transform.position.y, 0);
    }
}
