using UnityEngine;

/// <summary>
/// Level-end trigger: it shows the menu only if the collectible has been picked up.
/// </summary>
public class ForestGameStateManager : MonoBehaviour
{
    public GameObject Collectible;
    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D col)
    {

        // Any collider entering counts, not only the player's.
        if (Collectible.GetComponent<CollectableScript>().CollectiblePickedUp)
        {
	        Camera.main.gameObject.SendMessage("ShowMenu");
        }
    }
}
