/*
 * Turns an object's visibility and solidity on and off. Vanish hides its sprite and the Shadow
 * child's sprite and makes its collider a trigger, so things pass through it; Unvanish restores
 * all three. Each step is skipped if Start found no such component.
 */
using UnityEngine;

public class VanishingUtilityScript : MonoBehaviour {
    SpriteRenderer sprite;
    SpriteRenderer shadowSprite;
    Collider2D col;
    // Use this for initialization
    void Start () {
        sprite = GetComponent<SpriteRenderer> ();
        shadowSprite = transform.Find ("Shadow").GetComponent<SpriteRenderer> ();
        col = GetComponent<Collider2D> ();
    }

    void Vanish ()
    {
        if (sprite)
            sprite.enabled = false;
        if (shadowSprite)
            shadowSprite.enabled = false;
        if (col)
            col.isTrigger = true;
    }

    void Unvanish ()
    {
        if (sprite)
            sprite.enabled = true;
        if (shadowSprite)
            shadowSprite.enabled = true;
        if (col)
            col.isTrigger = false;
    }
}
