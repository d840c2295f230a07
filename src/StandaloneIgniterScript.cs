using UnityEngine;

public class StandaloneIgniterScript : MonoBehaviour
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
    /// Only a collider whose object is named exactly "IgnitionPoint" counts; its parent receives
    /// "Activate", and a parentless ignition point is ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "IgnitionPoint")
        {
            if (other.transform.parent != null)
            {
                other.transform.parent.SendMessage("Activate");
            }
        }
    }
}
