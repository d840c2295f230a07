/*
 * Sets Application.targetFrameRate to framerateToSet on Start, on a click, or both, depending on
 * the flags. A click also plays the attached AudioSource if there is one.
 */
using UnityEngine;

public class SetFramerateScript : MonoBehaviour
{
		public bool setFramerateOnStart;
		public int framerateToSet = 60;
		public bool setFramerateOnMousedown = true;

		void Start() {
			if (setFramerateOnStart) {
				Application.targetFrameRate = framerateToSet;
			}
		}
		void OnMouseDown ()
		{
			if (setFramerateOnMousedown) {
				Application.targetFrameRate = framerateToSet;
				if (GetComponent<AudioSource> ()) {
					GetComponent<AudioSource> ().Play ();
				}
			}
		}
}
