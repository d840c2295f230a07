/*
 * Triggers the assigned flame object's Activate through SendMessage when a goo type allowed by its
 * flag touches this trigger.
 */
using UnityEngine;
using UnityEngine.AI;

public class ForestFireScript : MonoBehaviour
{
    public GameObject flame;    //Ссылка на костер
    public bool sturdyCanExtinguish, stickyCanExtinguish, bouncyCanExtinguish, gooeyCanExtinguish;

    void Start()
    {
        
    }

    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The goo type is read from the parent's name, so only child colliders count, and a
        // collider named "Handle" is ignored.
        if (other.gameObject.name != "Handle" && other.transform.parent)
        {
            if (
                (other.transform.parent.name == "SturdyGoo" && sturdyCanExtinguish) ||
                (other.transform.parent.name == "StickyGoo" && stickyCanExtinguish) ||
                (other.transform.parent.name == "BouncyGoo" && bouncyCanExtinguish) ||
                (other.transform.parent.name == "GooeyGoo" && gooeyCanExtinguish))
                Extinguish();
        }
    }

    void Extinguish()
    {
        flame.SendMessage("Activate");
    }
}
