/*
 * Describes a zipline by two endpoints and a speed multiplier, giving its flattened direction,
 * finish point and a point's projection on the line, and printing an estimated ride time from the
 * context menu.
 */
using UnityEngine;

public class Zipline : PlatformBase
{
	public GameObject startPosition;
	public GameObject finishPosition;

	public float speedMultiplier;

	public Vector3 GetZiplineDirection()
	{
		Vector3 dir = (finishPosition.transform.position - startPosition.transform.position).normalized;
		// z is dropped after normalizing, so endpoints differing in depth give a vector shorter
		// than one.
		dir = new Vector3(dir.x, dir.y, 0);
		return dir;
	}
	
	public Vector3 GetFinishPosition()
	{
		return finishPosition.transform.position;
	}

	public float GetZiplineMultiplier()
	{
		return speedMultiplier;
    }

	public Vector3 GetClosestPoint(Vector3 target)
	{
		var p1 = GetMoveAxisPosition(finishPosition.transform.position);
		var p2 = GetMoveAxisPosition(startPosition.transform.position);

		var end = p1 - p2;
		var p3 = GetMoveAxisPosition(target);
		var player = p3 - p2;
		var hyp = player.magnitude;

		// Scalar projection of the target offset onto the line; it is not clamped to the zipline's
		// ends.
		var lenghtBetwPoints = (Mathf.Cos(Vector3.Angle(end, player) * Mathf.Deg2Rad) * hyp);

		return startPosition.transform.position + end.normalized * lenghtBetwPoints;
	}

	private Vector3 GetMoveAxisPosition(Vector3 position)
    {
		return new Vector3(position.x, position.y, 0);
    }

	[ContextMenu("Calculate Time")]
	public void CalculateFullTime()
    {
		float dist = (finishPosition.transform.position - startPosition.transform.position).magnitude;
		// Time is length over multiplier times 9.5, e.g. 19 units at multiplier 2 gives 1 second.
		float spd = speedMultiplier * 9.5f;

		print(dist / spd);
    }
}
