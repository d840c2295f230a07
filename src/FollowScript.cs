using UnityEngine;

public class FollowScript : MonoBehaviour
{
    public GameObject target;

    private Transform targetTransform;
    // Use this for initialization
    void Start()
    {
        // target must be assigned before Start, otherwise this throws.
        targetTransform = target.transform;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        // Copying in FixedUpdate keeps this object in step with physics movement.
        transform.position = targetTransform.position;
    }
}
