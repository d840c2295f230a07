/*
 * On click, calls the OnLevelLoad hook, then loads the scene named levelNameToLoad after waitTime
 * seconds.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
	public int levelToLoad;
	public string levelNameToLoad = string.Empty;
	public bool additive;
	public bool showMenuButton = true;
	public bool isActive = true;
	
	public string animationName = "NextScene";
	public Animation animation;

	public Vector3 cameraPos = new Vector3(0, 0, -100);
	public float waitTime;
	
	private Color originalColor = Color.white;
	
	private void Awake ()
	{
		// Without a Renderer the stored colour stays white.
		if (GetComponent<Renderer>())
		{
			originalColor = GetComponent<Renderer>().material.color;
		}
	}

	public virtual void OnLevelLoad()
	{
	}

	void OnMouseDown()
	{
		// OnLevelLoad runs first so an override can set levelNameToLoad before the delayed load
		// reads it.
		OnLevelLoad();
		StartCoroutine(LoadLevel());
	}

	//Used for delayed loading (after an animation or so)
	System.Collections.IEnumerator LoadLevel()
	{
		yield return new WaitForSeconds(waitTime);
		Application.LoadLevel(levelNameToLoad);
	}
}
