/*
 * Editor context-menu helper that prints how long a straight move between the two transforms
 * takes, ignoring height, by dividing horizontal distance by 9.5 times speedMultiplier.
 */
using UnityEngine;

public class DistanceHelper : MonoBehaviour
{
   public Transform startPosition;
   public Transform finishPosition;

   [ContextMenu("Calculate Time")]
    void CalculateMoveTime()
   {
      
      Vector3 diff = finishPosition.position - startPosition.position;
      diff = new Vector3(diff.x, 0, diff.z);

      float distance =diff.magnitude;
      float speed = speedMultiplier* 9.5f;

      print(distance / speed);
   }

   public float speedMultiplier = 1;
    private void OnDrawGizmos()
    {
        
    }
}
