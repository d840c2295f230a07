using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Copies the target's rotation and position every physics step.
/// </summary>
public class FollowRotation : MonoBehaviour
{
    public GameObject target;
    Transform targetTransform;
    // Start is called before the first frame update
    private void Start()
    {
        targetTransform = target.transform;
    }



    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // Runs in FixedUpdate so it keeps step with physics-driven targets.
        transform.rotation = targetTransform.rotation;
        transform.position = targetTransform.position;
    }
}
