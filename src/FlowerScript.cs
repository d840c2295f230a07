using UnityEngine;

public class FlowerScript : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Plays the particle burst and the "FlowerHit" animation whenever a Goo-tagged collider
    /// enters.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Goo")
        {
            transform.GetComponent<ParticleSystem>().Play();
            gameObject.GetComponent<Animator>().SetTrigger("FlowerHit");
        }
        

    }
}
