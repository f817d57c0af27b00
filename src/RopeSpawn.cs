/*
 * Builds a swinging rope out of jointed rigidbody segments that hang below the rope_platform
 * child, and gives players the segment nearest to them. Start hides the template Rope child's
 * renderer and sizes the chain from the distance between platform and finish. It then spawns and
 * links the segments, copies the template Rope's settings onto each one, lowers drag toward the
 * tail and sets the root's world z to 0. GetClosestRopePart searches only the spawned segments, so
 * it returns null before Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeSpawn : MonoBehaviour
{
    [SerializeField] private float ropeDistance;
    [SerializeField] private Transform ropeFinishPosition;
    [SerializeField] private Rigidbody ropePrefab;

    private Vector3 startPosition;

    Rope rope;
    private List<Rigidbody> rigids = new List<Rigidbody>();

    void Start()
    {
        rope = GetComponentInChildren<Rope>();
        rope.GetComponent<MeshRenderer>().enabled = false;
        startPosition = transform.Find("rope_platform").transform.localPosition + Vector3.down;
        // This is half the platform-to-finish distance. Spawn spaces segments two scale units
        // apart, so the chain spans about the full distance. Example: a distance of 10 with scale
        // y 0.5 gives ropeDistance 5 and 11 segments, each 1 unit apart.
        ropeDistance = (ropeFinishPosition.localPosition - startPosition).magnitude * 0.5f;
        Spawn();
        CreateRopeScrits();
        SetRopeDrags();
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    public Vector3 GetStartPosition()
    {
        return transform.TransformPoint(transform.Find("rope_platform").transform.localPosition + Vector3.down);
    }

    public Vector3 GetFinishPosition()
    {
        return transform.TransformPoint(ropeFinishPosition.transform.localPosition);
    }

    private void Spawn()
    {
        var partCount = (int)(ropeDistance / ropePrefab.transform.localScale.y) + 1;
        for (int i = 0; i < partCount; i++)
        {
            Rigidbody spawnedObj = Instantiate(ropePrefab);
            spawnedObj.transform.SetParent(this.transform);
            spawnedObj.transform.localPosition = startPosition;
            spawnedObj.transform.localPosition -= Vector3.up * (ropePrefab.transform.localScale.y * 2) * i;
            rigids.Add(spawnedObj);
            // Every segment is built kinematic. The next loop releases all but the first, which
            // stays as the fixed anchor.
            spawnedObj.isKinematic = true;
            spawnedObj.constraints = RigidbodyConstraints.FreezePositionZ;
            // Each CharacterJoint connects to the previous segment, so segment 0 has no joint
            // target set here.
            if (i > 0)
                spawnedObj.gameObject.GetComponent<CharacterJoint>().connectedBody = rigids[rigids.Count - 2];
        }

        for (int i = 1; i < rigids.Count; i++)
        {
            rigids[i].isKinematic = false;
        }

        // A sideways push on the tail, scaled by ropeDistance, starts the rope swinging.
        rigids[rigids.Count - 1].AddForce(Vector3.right*ropeDistance*12);
    }

    private void CreateRopeScrits()
    {
        // Turns off the template's collider. Each spawned segment gets its own Rope copy that
        // points back to the template as its parent.
        rope.GetComponent<BoxCollider>().enabled = false;
        foreach (var obj in rigids)
        {
            var ropeScriptInstance = obj.gameObject.AddComponent<Rope>();
            ropeScriptInstance.SetExitForce(rope.GetExitForce());
            ropeScriptInstance.ropeMultiplier = rope.GetRopeSpeedMultiplier();
            ropeScriptInstance.exitDirection = rope.GetExitDirection();
            ropeScriptInstance.SetParentRope(rope);
        }
    }

    private void SetRopeDrags()
    {
        // Drag is lowered only on the tail: the last 30 percent of segments, capped at the last
        // seven. Example: 30 segments gives 0.3*30 = 9 > 7, so the loop starts at 23. With 20
        // segments it starts at 14. Each segment's drag drops by 0.1 times its index.
        var dragPartsCount = (int) (rigids.Count * 0.7f);
        if (rigids.Count * 0.3f > 7)
            dragPartsCount = rigids.Count - 7;
        for (int i = dragPartsCount; i < rigids.Count; i++)
        {
            rigids[i].drag -= i * 0.1f;
        }
    }

    public Rope GetClosestRopePart(Vector3 playerPosition)
    {
        float closestDistance = Mathf.Infinity;
        Rope closestRopePart = null;
        foreach (var rigid in rigids)
        {
            var distance = Vector3.Distance(playerPosition, rigid.transform.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestRopePart = rigid.GetComponent<Rope>();
            }
        }

        return closestRopePart;
    }
}
