using UnityEngine;

/// <summary>
/// Sets the parent Animator's "Trigger" when anything tagged Goo enters.
/// </summary>
public class ForestEyes : MonoBehaviour
{
	Animator anim;
    // Start is called before the first frame update
    void Start()
    {
	    anim = transform.GetComponentInParent<Animator>();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
	   
	    if (collision.tag == "Goo")
	    {
		    anim.SetTrigger("Trigger");
	    }
    }

}
