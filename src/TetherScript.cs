/*
 * Grabs a Goo-tagged object that enters the trigger by connecting the spring to it, holds it for
 * graspTime, releases it, and waits graspCooldown before it can grab again. canGrasp stays false
 * for the whole cycle, so entries during a hold or a cooldown are ignored.
 */
using UnityEngine;
using System.Collections;

public class TetherScript : MonoBehaviour {
    SpringJoint2D spring;
	public GameObject objectEnabledDuringGrasp;
	public GameObject sendShootRequestTo;
	public float graspTime = 2f;
	public float graspCooldown = 2f;
	public bool canGrasp = true;


	// Use this for initialization
	void Start () {
		spring = GetComponent<SpringJoint2D>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// With the default values a goo is held 2 s, and the next grab is possible 4 s after this one
    /// began.
    /// </summary>
    IEnumerator GraspTimer()
    {
        canGrasp = false;
        if (objectEnabledDuringGrasp)
        {
            objectEnabledDuringGrasp.SetActive(true);
        }
        yield return new WaitForSeconds(graspTime);

		spring.enabled = false;
		spring.connectedBody = null;
        if (objectEnabledDuringGrasp)
        {
            objectEnabledDuringGrasp.SetActive(false);
        }
        yield return new WaitForSeconds(graspCooldown);
        canGrasp = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Checked before the tag, so no grab starts while a cycle is running.
        if (!canGrasp) return;
        if (other.tag == "Goo")
        {
			spring.enabled = true;
			spring.connectedBody = other.gameObject.GetComponent<Rigidbody2D>();
            // The coroutine is started by its name as a string.
            StartCoroutine("GraspTimer");
        }
    }
}
