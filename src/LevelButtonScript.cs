/*
 * Sets up one level-select button and handles its click. Start builds the scene name from
 * levelName and the two-digit levelNumber. The button is enabled with the active sprite if that
 * scene can be loaded and is unlocked. Otherwise it gets a lock icon, a disabled collider and an
 * empty levelNameToLoad. A collected collectable adds its own icon. OnLevelLoad shows the shared
 * loading indicator, optionally fades the music, and records the level in LevelManagerScript.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class LevelButtonScript : MenuScript {
	public int levelNumber;
	public string levelName;
	
	public Sprite activeButton;
	public SpriteRenderer deactivetedButton;
	
	static GameObject loadingIndicator;
	static GameObject levelLock;
	static GameObject collectable;

	GameObject lockIcon;
	GameObject collectableItem;
		
	public bool stopMusic = true;
	
	void Awake () {
		// These statics are shared by every button, so each prefab is loaded and instantiated
		// once. The inactive copy serves as the template cloned in Start.
		if (!loadingIndicator) {
			loadingIndicator = MonoBehaviour.Instantiate (Resources.Load<GameObject>("00_gui_prefabs/LoadingIndicator"));
			loadingIndicator.SetActive(false);
		}
		if (!levelLock) {
			levelLock = MonoBehaviour.Instantiate (Resources.Load<GameObject>("00_gui_prefabs/LevelLock"));
			levelLock.SetActive(false);
		}
		if (!collectable) {
			collectable = MonoBehaviour.Instantiate (Resources.Load<GameObject>("00_gui_prefabs/CollectableMenu"));
			collectable.SetActive(false);
		}
	}
	
	void Start () {
		TextMesh t = GetComponentInChildren<TextMesh>();
		if (t) 
			t.text = levelNumber + string.Empty;
		
		// "D2" pads to at least two digits: levelName "A" with levelNumber 7 gives "A_07", and 123
		// gives "A_123".
		string lvlToLoad = levelName + "_" + levelNumber.ToString("D2");
		// A DevMode PlayerPrefs value of 1 unlocks every button, even for scenes that cannot be
		// loaded.
		if ((Application.CanStreamedLevelBeLoaded(lvlToLoad) && DataStorage.IsLevelUnlocked(lvlToLoad)) || PlayerPrefs.GetInt("DevMode", 0) == 1) {
			levelNameToLoad = lvlToLoad;
			GetComponent<SpriteRenderer>().sprite = activeButton;
			GetComponent<Collider2D>().enabled = true;
		}
		else {
			// Cloned from the inactive shared template, then activated and parented so it moves
			// with the button.
			lockIcon = MonoBehaviour.Instantiate(levelLock); 
			lockIcon.SetActive(true);
			lockIcon.transform.parent = transform;
			lockIcon.transform.position = transform.position;
			
			GetComponent<Collider2D>().enabled = false;
			levelNameToLoad = string.Empty;			
		}
		// This check runs for locked buttons too, so a locked level can still show its
		// collectable.
		if (DataStorage.IsCollectableCollected(lvlToLoad)) {
			collectableItem = MonoBehaviour.Instantiate (collectable);
			collectableItem.SetActive(true);
			collectableItem.transform.parent = transform;
			collectableItem.transform.position = transform.position;
		}
	}
	
	public override void  OnLevelLoad () {
		if (loadingIndicator)
			loadingIndicator.SetActive(true);
		
		if (stopMusic) {
 			GameObject musicController  = GameObject.Find("Music");
			if (musicController) {
				musicController.GetComponent<MusicControl>().FadeOut();
			}
		}
		
		LevelManagerScript.currentLevelNumber = levelNumber;
		LevelManagerScript.currentWorldName = levelName;
		
		showMenuButton = true;
	}
	
	public void Update () {
		// Reset every frame so the icons stay on the button at unit scale, whatever scale the
		// parent has.
		if (lockIcon) {
			lockIcon.transform.position = transform.position;
			lockIcon.transform.localScale = Vector3.one;
		}
		if (collectableItem) {
			collectableItem.transform.position = transform.position;
			collectableItem.transform.localScale = Vector3.one;
		}
	}
}
