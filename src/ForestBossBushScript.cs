/*
 * Toggles a bush between a normal and a flammable state. Becoming flammable swaps the sprite,
 * enables the FlameScript2 component and activates the Igniter and IgnitionPoint children, and
 * becoming inflammable reverses all of these.
 */
using UnityEngine;

public class ForestBossBushScript : MonoBehaviour
{
    public Sprite normalBushSprite;
    public Sprite flammableBushSprite;
    private SpriteRenderer sprite;
    private FlameScript2 flameScript;
    private GameObject igniter;
    private GameObject ignitionPoint;

    void Start()
    {
        flameScript = GetComponent<FlameScript2>();
        sprite = GetComponent<SpriteRenderer>();
        igniter = transform.Find("Igniter").gameObject;
        ignitionPoint = transform.Find("IgnitionPoint").gameObject;
    }

    void Update()
    {
        
    }

    public void BecomeFlammable()
    {
        sprite.sprite = flammableBushSprite;
        flameScript.enabled = true;
        igniter.SetActive(true);
        ignitionPoint.SetActive(true);
    }

    public void BecomeInflammable()
    {
        sprite.sprite = normalBushSprite;
        flameScript.enabled = false;
        igniter.SetActive(false);
        ignitionPoint.SetActive(false);
    }

    /// <summary>
    /// Activate and Deactivate are called by name through SendMessage, for example when a fireball
    /// hits the IgnitionPoint.
    /// </summary>
    void Activate()
    {
        BecomeFlammable();
    }

    void Deactivate()
    {
        BecomeInflammable();
    }
}
