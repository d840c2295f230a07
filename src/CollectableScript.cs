/*
 * Handles a level's collectable. At load it is dimmed to half alpha with its glow hidden if
 * storage records this level's one as collected. It is collected by a Goo touching it with no Leaf
 * overlapping, or by any collider named Bouncy…; collection plays a sound, moves it to the GUI
 * layer, disables its collider and sends an analytics event for forest or castle levels. It then
 * flies to a fixed point.
 */
using UnityEngine;
using System.Collections;

public class CollectableScript : MonoBehaviour {
	public bool CollectiblePickedUp;
	SpriteRenderer sprite;
	bool wasPickedUpBefore;
	/// <summary>
	/// Count of Leaf colliders currently overlapping; Goo cannot collect while it is above zero.
	/// </summary>
	int blockingLeafCount = 0;

	// Use this for initialization
	void Awake () {
		sprite = GetComponent<SpriteRenderer>();
		if (DataStorage.IsCollectableCollected (Application.loadedLevelName)) {
			wasPickedUpBefore = true;
			Color col = sprite.color;
			col.a = 0.5f;
			sprite.color = col;
			GameObject glow = transform.Find("Glow").gameObject;
			if(glow)
			{
				glow.SetActive(false);
			}
		}
	}

	public bool WasPickedUpBefore()
	{
		return wasPickedUpBefore;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Leaf") 
		{
			blockingLeafCount++;
		}
		// && binds tighter than ||, so a Bouncy-named collider collects even when leaves block,
		// while Goo needs a count of zero.
		if (other.tag == "Goo" && blockingLeafCount == 0 || other.name.StartsWith("Bouncy")) 
		{
			//Trigger fun "I got it" effects here
			other.SendMessage ("PlaySound", "Collectable");
			transform.parent.GetComponent<AudioSource> ().Play ();
			GetComponent<Renderer>().sortingLayerName = "GUI";

			GetComponent<Collider2D> ().enabled = false;
			CollectiblePickedUp = true;
			StartCoroutine (MoveToTarget (new Vector3 (-20, 13, 0)));
			if(Application.loadedLevelName.StartsWith("forest"))
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Levels:CrystalCollected:Forest:"+Application.loadedLevelName);
			}
			if(Application.loadedLevelName.StartsWith("castle"))
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Levels:CrystalCollected:Castle:"+Application.loadedLevelName);
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "Leaf" && blockingLeafCount > 0) 
		{
			blockingLeafCount--;
		}
	}

	IEnumerator MoveToTarget(Vector3 target)
	{
		Vector3 originalScale = transform.localScale;
		float scaleFactor = 1;
		// Moves up to 25 × fixedDeltaTime units per physics step and eases scale 10% of the way to
		// 2.5 each step (1, then 1.15, then 1.285); stops within 0.25 units of the target.
		while (Vector3.Distance(transform.position, target) > 0.25f)
		{
			transform.position = Vector3.MoveTowards(transform.position, target, Time.fixedDeltaTime * 25);
			scaleFactor = Mathf.Lerp(scaleFactor, 2.5f, 0.1f);
			transform.localScale = originalScale * scaleFactor;
			yield return new WaitForFixedUpdate();
		}
	}

	void DestroyCollectabe()
	{
		gameObject.SetActive (false);
	}
}
