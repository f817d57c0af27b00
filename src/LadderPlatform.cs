/*
 * Describes a ladder by two endpoint objects and a speed multiplier, giving its unit direction and
 * projecting points onto its line in the x-y plane.
 */
using UnityEngine;

public class LadderPlatform : PlatformBase
{
	public GameObject startPosition;
	public GameObject finishPosition;

	public float ladderMultiplier;

	public Vector3 GetLadderDirection()
	{
		return (finishPosition.transform.position - startPosition.transform.position).normalized;
	}

	public float GetLadderMultiplier()
	{
		return ladderMultiplier;
	}
	
	public Vector3 GetClosestPoint(Vector3 target)
	{
		var p1 = GetMoveAxisPosition(finishPosition.transform.position);
		var p2 = GetMoveAxisPosition(startPosition.transform.position);

		var end = p1 - p2;
		var p3 = GetMoveAxisPosition(target);
		var player = p3 - p2;
		var hyp = player.magnitude;

		// Cosine of the angle times the offset length is the scalar projection, e.g. offset (3,4)
		// on an x-axis ladder gives 3; it is not clamped to the ladder.
		var lenghtBetwPoints = (Mathf.Cos(Vector3.Angle(end, player) * Mathf.Deg2Rad) * hyp);

		return startPosition.transform.position + end.normalized * lenghtBetwPoints;
	}

	private Vector3 GetMoveAxisPosition(Vector3 position)
	{
		return new Vector3(position.x, position.y, 0);
	}
}
