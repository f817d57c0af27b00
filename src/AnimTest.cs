using UnityEngine;

public class AnimTest : MonoBehaviour
{
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
    }

    public float testTime;
    // Update is called once per frame
    void Update()
    {
        // testTime is normalized time: 0 starts the Loop state, 1 ends one cycle.
        anim.Play("Loop", 0, testTime);
    }
}
