/*
 * Runs the world map. On Start it puts the player marker on the level last entered in this world
 * and shifts the map to it. When a button reports a choice, LevelChosen searches the open links
 * for a route to the chosen level. It walks the marker along that route, or in a straight line
 * when none is found, then stores and loads the level. The Generate and Randomise methods lay out
 * a chain of buttons, the dots between them and random spot looks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelMapManagerScript : MonoBehaviour {
	public GameObject protoButton;
	public GameObject protoDot;
	public GameObject[] buttons;
	private LevelMapButtonScript[] buttonScripts;
	public GameObject playerIndicator;
	public int levelCount = 4;
	public int dotCount = 3;
	public string worldPrefix;
	public Sprite alternateSpot;

	private AudioSource audio;
	private string lastLoadedLevel;
	private bool levelChosen;
	public AudioClip plopSound;
	public AudioClip unlockSound;
	public AudioClip levelSelectSound;

	private int plopcount;

	// Use this for initialization
	void Start () {
		this.transform.parent.parent.GetComponent<Canvas>().worldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		SetPlayerIndicator();
		audio = GetComponent<AudioSource>();
		//store arrays as scripts
		buttonScripts = new LevelMapButtonScript[buttons.Length];
		for (int i = 0; i < buttons.Length; i++) {
			buttonScripts[i] = buttons[i].GetComponent<LevelMapButtonScript>();
		}
	}

	void SetPlayerIndicator () {
		// The world is told apart by the scene name, and each world keeps its last entered level
		// under its own PlayerPrefs key; with nothing stored, the marker starts at the prefix plus
		// "_00".
		if (Application.loadedLevelName.Contains("forest")) {
			lastLoadedLevel = PlayerPrefs.GetString("last_forest_level");
		}
		if (Application.loadedLevelName.Contains("castle")) {
			lastLoadedLevel = PlayerPrefs.GetString("last_castle_level");
		}
		if (Application.loadedLevelName.Contains("autumn")) {
			lastLoadedLevel = PlayerPrefs.GetString("last_autumn_level");
		}
		if (lastLoadedLevel == null || lastLoadedLevel.Length == 0) {
			lastLoadedLevel = worldPrefix + "_00";
		}
	
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i].name == lastLoadedLevel) {
				playerIndicator.transform.position = buttons[i].transform.position;
				break;
			}
		}

		//set position
		Vector3 newLocalPosition = new Vector3(-playerIndicator.transform.localPosition.x, this.transform.parent.localPosition.y, this.transform.parent.localPosition.z);
		transform.parent.transform.localPosition = newLocalPosition;
	}

	IEnumerator StartWait(string levelname) {
		PlayLevelSound();
		yield return new WaitForSeconds(1.5f);
		LevelLoadBushAnimation.LoadLevel(levelname);
	}

	public void LevelChosen (string levelName) {
		// Once a walk or a delayed load has begun, further choices are ignored.
		if (levelChosen) {
			return;
		}
		// Choosing the level the marker already stands on skips the walk: the select sound plays
		// and the level loads after 1.5 s.
		if (lastLoadedLevel == levelName) {
			StartCoroutine(StartWait(levelName));
			levelChosen = true;
			return;
		}

		string sourceLevel = lastLoadedLevel;
		string destination = levelName;

		LevelMapButtonScript source = null;
		LevelMapButtonScript target = null;
		int count = 200;
		int breaker = count;

		System.Collections.Generic.List<LevelMapButtonScript> traversedLevels = new System.Collections.Generic.List<LevelMapButtonScript>();
		System.Collections.Generic.List<LevelMapButtonScript> branchPoints = new System.Collections.Generic.List<LevelMapButtonScript>();

		//get script references from buttons
		for (int i = 0; i < buttonScripts.Length; i++) {
			if (buttonScripts[i].levelName == sourceLevel) {
				source = buttonScripts[i];
			}
			if (buttonScripts[i].levelName == destination) {
				target = buttonScripts[i];
			}
			if (source && target) {
				break;
			}
		}

		// If either end is not a map button, the level loads at once without moving the marker.
		if (!source || !target) {
			LevelLoadBushAnimation.LoadLevel(levelName);
			return;
		}

		levelChosen = true;

		// The ScrollRect two levels up is disabled so the map cannot be dragged while the marker
		// moves.
		this.transform.parent.parent.GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;

		if (levelName.Length == 0 || lastLoadedLevel.Length == 0) {
			return; //error
		}


		//get number of active, unvisited followers, where the minimum distance to destination level is shortest
		int closestFollowerIndex = -1;
		int closestFollowerNumber = -1;
		int destinationNumber = target.GetNumber();

		// A greedy depth-first walk, capped at 200 steps. From the last node in traversedLevels it
		// steps to the target if the target is linked. Otherwise it takes the unlocked, unvisited
		// neighbour whose level number is nearest the target's. For example, heading from 3 to 7
		// with neighbours 2 and 4 open, it steps to 4 (distance 3 against 5).
		traversedLevels.Add(source);
		while (count > 0 && traversedLevels[traversedLevels.Count - 1] != target) {
			LevelMapButtonScript targetLevelScript = null;
			LevelMapButtonScript[] connectedLevels = traversedLevels[traversedLevels.Count - 1].GetConnectedLevels();
			closestFollowerIndex = -1;
			closestFollowerNumber = -1;
			//count follower options
			int activeLevelCount = 0;
			for (int i = 0; i < connectedLevels.Length; i++) {
				if (connectedLevels[i].IsUnlocked() && !traversedLevels.Contains(connectedLevels[i])) {
					activeLevelCount++;
					if (destinationNumber != -1 && connectedLevels[i].GetNumber() != -1) {
						if (closestFollowerNumber == -1 || Mathf.Abs(destinationNumber - connectedLevels[i].GetNumber()) < closestFollowerNumber) {
							closestFollowerNumber = Mathf.Abs(destinationNumber - connectedLevels[i].GetNumber());
							closestFollowerIndex = i;
						}
					}
				}
			}
			// A node with more than one unlocked, unvisited neighbour is remembered so the walk
			// can return to it at a dead end.
			if (activeLevelCount > 1) {
				//add the node as branchpoint to allow search if target is not found
				branchPoints.Add(traversedLevels[traversedLevels.Count - 1]);
			}
			//try to find a single connecting node, which would quit the search
			for (int i = 0; i < connectedLevels.Length; i++) {
				if (connectedLevels[i] == target) {
					targetLevelScript = connectedLevels[i];
				}
			}
			//if target not found within connecting nodes, append closest follower
			if (targetLevelScript == null) {
				if (closestFollowerIndex != -1) {
					targetLevelScript = connectedLevels[closestFollowerIndex];
				} else {
					//if no path next to the next level, use first active.
					for (int i = 0; i < connectedLevels.Length; i++) {
						if (!traversedLevels.Contains(connectedLevels[i]) && connectedLevels[i].IsUnlocked()) {
							targetLevelScript = connectedLevels[i];
						}
					}

				}
			}
			//if all connected nodes are blocked and all branchpoints are visited, the situation is bloked.
			if (targetLevelScript == null) {
				//if this happens, backtrack from last branchpoint and try again.
				if (branchPoints.Count > 0) {
					// At a dead end, the most recent branch point is appended again, so the path
					// revisits it; the loop clearing below cuts that detour out.
					targetLevelScript = branchPoints[branchPoints.Count - 1];
					//remove visited branchpoint from list
					branchPoints.RemoveAt(branchPoints.Count - 1);
				} else {
					break;
				}
			}
			//if found, replicate it to allow cascaded removal in case of loop
			if (targetLevelScript != null) {
				traversedLevels.Add(targetLevelScript);
			}
			count--;
		}

		// Falls back to a straight move when the step count ran out or the walk stopped short of
		// the target.
		if (count == 0 || traversedLevels[traversedLevels.Count - 1] != target) {
			Debug.Log ("path not found, use linear");
			Vector3 start = playerIndicator.transform.position;
			Vector3 end = target.gameObject.transform.position;
			StartCoroutine(MoveIndicatorLinearly(start, end, levelName));
		} else {
			//clear loops
			
			for (int i = 0; i < traversedLevels.Count; i++) {
				// For each node, everything from its first occurrence up to, but not including,
				// its last is removed, so a repeated node keeps one copy: A,B,C,B,D becomes A,B,D.
				int loopBegin = traversedLevels.IndexOf(traversedLevels[i]);
				int loopEnd = traversedLevels.LastIndexOf(traversedLevels[i]);
				if (loopEnd > loopBegin) {
					traversedLevels.RemoveRange(loopBegin, loopEnd - loopBegin);
				}
			}
			StartCoroutine(MoveIndicatorAlongPath(traversedLevels));
		}

		string resultString = string.Empty;

		for (int i = 0; i < traversedLevels.Count; i++) {
			resultString += (traversedLevels[i].levelName.Substring(traversedLevels[i].levelName.Length-2) + ",");
		}

	}

	IEnumerator MoveIndicatorAlongPath (System.Collections.Generic.List<LevelMapButtonScript> nodes) {
		if (nodes.Count > 1) {
			PlayLevelSound();
			float duration = 2.4f;
			// The 2.4 s walk is split evenly between segments, so four nodes give three segments
			// of 0.8 s each. With a single node the marker stays put and the level loads at once.
			float nodeDuration = duration / (nodes.Count - 1);
			float t = 0;
			for (int j = 0; j < nodes.Count - 1; j++) {
				while (t < 1.0f)
				{
					playerIndicator.transform.position = Vector3.Lerp(nodes[j].transform.position, nodes[j + 1].transform.position, t);
					t += Time.deltaTime / nodeDuration;
					yield return new WaitForEndOfFrame();
				}
				t = 0;
			}
		}
		DataStorage.SetLastLoadedLevel(nodes[nodes.Count-1].levelName);
		LevelLoadBushAnimation.LoadLevel(nodes[nodes.Count-1].levelName);
	}
	IEnumerator MoveIndicatorLinearly (Vector3 start, Vector3 end, string levelName) {
		PlayLevelSound();

		float duration = 2.4f;
		float t = 0;
		while (t < 1.0f) {
			playerIndicator.transform.position = Vector3.Lerp(start, end, t);
			t += Time.deltaTime / duration;
			yield return new WaitForEndOfFrame();
		}
		DataStorage.SetLastLoadedLevel(levelName);
		LevelLoadBushAnimation.LoadLevel(levelName);
	}

	public void PlayPlop (int divider) {
		if (!audio) {
			audio = GetComponent<AudioSource>();
		}
		// Each plop rises in pitch, and divider shares the rise and the volume between paths
		// fading in together. With divider 2, the fourth plop (plopcount 3) plays at pitch 1 + 0.6
		// / 2 = 1.3 and volume 0.4. plopcount is never reset, so the pitch keeps climbing while
		// this object lives.
		audio.pitch = 1.0f + 0.2f * plopcount / divider;
		audio.PlayOneShot(plopSound, 0.8f / divider);
		plopcount++;
	}

	public void PlayLevelSound () {
		if (!levelSelectSound) {
			return;
		}
		AudioSource audioSource = this.gameObject.AddComponent<AudioSource>();
		audioSource.pitch = 1.0f;
		audioSource.PlayOneShot(levelSelectSound);
	}

	/// <summary>
	/// Builds a straight chain of levelCount buttons from protoButton, 40 units apart and named
	/// prefix_00, prefix_01 and so on. Each button links to the next through a one-entry
	/// followingLevels, so the last one's follower stays null; the first is always unlocked.
	/// </summary>
	public void GenerateButtons () {
		//You need to have a protobutton in the scene for now. Find this referenced as protoButton.
		buttons = new GameObject[levelCount];
		protoButton.SetActive (true);
		for (int i = 0; i < levelCount; i++) {
			GameObject newLevelButton = Instantiate (protoButton, protoButton.transform.position + new Vector3(40 * i, 0.0f, 0.0f), protoButton.transform.rotation);
			newLevelButton.transform.parent = protoButton.transform.parent;
			newLevelButton.transform.localScale = Vector3.one;
			newLevelButton.name = worldPrefix + "_" + i.ToString("D2");
			newLevelButton.transform.Find("LevelName").GetComponent<Text>().text = i.ToString("D2");
			newLevelButton.GetComponent<LevelMapButtonScript>().followingLevels = new LevelMapButtonScript[1];
			buttons[i] = newLevelButton;

			if (i > 0) {
				buttons[i - 1].GetComponent<LevelMapButtonScript>().followingLevels[0] = newLevelButton.GetComponent<LevelMapButtonScript>();
			}
		}
		buttons[0].GetComponent<LevelMapButtonScript>().alwaysUnlocked = true;
		protoButton.SetActive (false);
		protoDot.SetActive (false);
	}

	public void GenerateDots () {
		//destroy references
		Transform dotContainer = transform.Find("Dots");
		if (dotContainer != null) {
			DestroyImmediate (dotContainer.gameObject);
		}
		//create container
		GameObject dotsObject = new GameObject("Dots");
		dotsObject.transform.parent = this.transform;
		dotsObject.transform.SetAsFirstSibling();

		//iterate all nodes and add all dots pointing to followers to referenced level
		protoDot.SetActive(true);
		for (int i = 0; i < buttons.Length; i++) {
			Vector3 buttonPos = buttons[i].transform.position;
			LevelMapButtonScript buttonScript = buttons[i].GetComponent<LevelMapButtonScript>();
			if (buttonScript.followingLevels[0] == null) { //continue if there are no referenced levels
				continue;
			}
			//initialize referenced dot array
			buttonScript.dots = new GameObject[dotCount * buttonScript.followingLevels.Length];

			for (int j = 0; j < buttonScript.followingLevels.Length; j++) {
				Vector3 followerPos = buttonScript.followingLevels[j].transform.position;

				// Dots sit on the middle 60% of the line between two buttons, evenly spaced. With
				// dotCount 3 they fall at 0.25, 0.5 and 0.75 of that stretch, which is 35%, 50%
				// and 65% of the way to the follower.
				Vector3 dotShortStart = buttonPos + (followerPos - buttonPos) * 0.2f;
				Vector3 dotShortEnd = buttonPos + (followerPos - buttonPos) * 0.8f;

				for (int k = 0; k < dotCount; k++) {
					GameObject dot = Instantiate(protoDot, protoDot.transform.position, protoDot.transform.rotation);
					dot.transform.parent = protoDot.transform.parent;
					dot.transform.localScale = Vector3.one;
					dot.transform.position = dotShortStart + (dotShortEnd - dotShortStart) * ((1 + k) / (dotCount + 1.0f));
					dot.transform.parent = dotsObject.transform;
					//store newly created dot to level ref array
					for (int l = 0; l < buttonScript.dots.Length; l++) {
						if (buttonScript.dots[l] == null) {
							buttonScript.dots[l] = dot;
							break;
						}
					}
				}
			}
		}
		protoDot.SetActive(false);
	}

	public void RandomiseSpots () {
		for (int i = 0; i < buttons.Length; i++) {

			// Random.Range(0, 10) returns 0 to 9, so values 6 to 9 pick the alternate sprite and
			// centre the label in four cases out of ten.
			if (Random.Range (0, 10) > 5) {
				buttons[i].GetComponent<Image>().sprite = alternateSpot;
				buttons[i].transform.Find("LevelName").transform.localPosition = Vector3.zero;
				Debug.Log ("yep");
			} else {
				Debug.Log("nope");
			}
			buttons[i].transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 359f));
			// Children get an identity rotation so they stay upright on the rotated spot; the
			// crystal child is placed at a fixed offset of (25, 5) from the button.
			foreach (Transform child in buttons[i].transform) {
				child.transform.rotation = Quaternion.identity;
				if (child.name == "Crystal") {
					child.transform.position = buttons[i].transform.position + new Vector3(25, 5, 0);
				}
			}
		}
	}
}
