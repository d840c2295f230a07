/*
 * Overrides TriggerOn of the base trigger to run the full press sequence. It marks the button
 * activated, plays the glow animation and the Animator trigger, and shows the on sprite. It plays
 * the on sound and messages every target, first with GlowActivate and then with Activate. It also
 * switches on every sigil and asks each collider in the base's colliders list to play its
 * ButtonPressed sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonScriptWithEnableGlow : TriggerScript2
{
	

	/// <summary>
	/// Objects switched on when the button is pressed; nothing in this class switches them off.
	/// </summary>
	public GameObject[] targetSigils;

    protected override void TriggerOn()
	{
		isActivated = true;
        if (glowObject && glowAnimation)
        {
            glowAnimation.Play("button_ease_in");
            // Setting the speed after Play slows the running ease-in state to three quarters of
            // its normal speed.
            glowAnimation["button_ease_in"].speed = 0.75f;
        }

        if (anim)
        {
            anim.SetTrigger("Activate");
        }
		
		foreach(GameObject gO in targets) {
			
			gO.SendMessage ("GlowActivate", SendMessageOptions.DontRequireReceiver);
		}

        if (getSpritesFromChildren)
        {
            // Child sprite objects are swapped only when both are assigned.
            if (offSprite != null && onSprite != null)
            {
                onSprite.SetActive(true);
                offSprite.SetActive(false);
            }
        }
		else
			if(onSpriteSprite)
		{
		    sprite.sprite = onSpriteSprite;
		}

        PlaySound(onSound);

        foreach(GameObject g in targets) {
			
			// Sent with the default options, so each target is expected to have an Activate
			// receiver, unlike GlowActivate above.
			g.SendMessage("Activate");
		}
		
		foreach (GameObject gm in targetSigils) {
			
			gm.SetActive (true);
		}

		foreach(Collider2D e in colliders) {
			
			e.SendMessage("PlaySound", "ButtonPressed", SendMessageOptions.DontRequireReceiver);
		
		}
		
	}
	
	
	
	
}
