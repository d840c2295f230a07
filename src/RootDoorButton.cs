/*
 * A button in front of roots and a revolving door. Pressed while rootsOnButton is purged, it acts
 * as a normal button; otherwise it jams the door. Released, it either deactivates its targets and
 * regrows the roots, or shuts the door. isActivated is set in both cases, so
 * FlameRootsRevolvingDoor can later find a held button and activate its targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RootDoorButton : TriggerScript2
{
	public FlameRootsRevolvingDoor rootsOnButton;
	public FreeTurningRevolverRoots revolveri;
	
	public bool IsActive
	{
		get { return isActivated; }
	}
	
	// Start is called before the first frame update
	protected override void Start()
	{
		base.Start();
	}

	protected override void TriggerOn()
	{
		// Set even when the roots still stand, which lets the roots' burn hand control to this
		// button.
		isActivated = true;
		
		// glow stuff
		if (glowObject && glowAnimation)
		{
			glowAnimation.Play("button_ease_in");
			glowAnimation["button_ease_in"].speed = .75f;
		}


		if (rootsOnButton.purged)
		{

			if (anim)
			{
				anim.SetTrigger("Activate");
			}


			foreach (GameObject g in targets)
			{
				g.SendMessage("GlowActivate", SendMessageOptions.DontRequireReceiver);
			}

			if (getSpritesFromChildren)
			{
				if (offSprite != null && onSprite != null)
				{
					onSprite.SetActive(true);
					offSprite.SetActive(false);
				}
			}
			else if (onSpriteSprite)
			{
				sprite.sprite = onSpriteSprite;
			}

			PlaySound(onSound);

			ActiveItems();

			foreach (Collider2D c in colliders)
			{
				c.SendMessage("PlaySound", "ButtonPressed", SendMessageOptions.DontRequireReceiver);
			}    
		}
		else
		{
			revolveri.JammDoor();
		}
		

		
	}

	protected override void TriggerOff()
	{
		
		isActivated = false;
		
		// glow stuff
		if (glowObject && glowAnimation)
		{
			glowAnimation.Play("button_ease_out");
		}

		if (rootsOnButton.purged)
		{
			if(anim)
			{
				anim.SetTrigger("Deactivate");
			}

			foreach (GameObject g in targets)
			{
				g.SendMessage("GlowDeactivate", SendMessageOptions.DontRequireReceiver);
			}

			if (getSpritesFromChildren)
			{
				if (offSprite != null && onSprite != null)
				{
					onSprite.SetActive(false);
					offSprite.SetActive(true);
				}
			}
			else if (offSpriteSprite)
			{
				sprite.sprite = offSpriteSprite;
			}

			PlaySound(offSound);

			DeActiveItems();
			StartCoroutine("GrowRootsback");
		}
		else
		{
			revolveri.ShutDoor();
		}
		

	}

	public void ActiveItems()
	{
		foreach (GameObject g in targets)
		{
			// Sent without DontRequireReceiver, so each target must have an Activate receiver or
			// Unity logs an error.
			g.SendMessage("Activate");
		}
	}

	public void DeActiveItems()
	{
		foreach (GameObject g in targets)
		{
			g.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	IEnumerator GrowRootsback()
	{
		// Five one-second waits, with i from 0 to 4, delay regrowth by 5 s, and the roots are not
		// regrown while the door's machine is running.
		for (int i = 0; i <= 4; i++)
		{
			yield return new WaitForSeconds(1);
			
		}

		if (!revolveri.IsMachineOn)
		{
			rootsOnButton.ReturnRootsforDoor();
		}

	}
}
