/*
 * A clickable control that raises and/or lowers Unity's quality level according to its flags,
 * applying expensive changes. It then shows the new level index in a TextMesh and plays any
 * attached AudioSource.
 */
using UnityEngine;

public class SetQualityScript : MonoBehaviour
{
		public bool increaseQuality;
		public bool decreaseQuality;
		public GameObject textObject;

		TextMesh textMesh;

		void Start() {
			if (textObject) {
				textMesh = textObject.GetComponent<TextMesh> ();
			}
			if (textMesh) {
				textMesh.text = QualitySettings.GetQualityLevel().ToString ();
			}
		}

		void OnMouseDown ()
		{
			if (increaseQuality) {
				QualitySettings.IncreaseLevel (true);
			}
			if (decreaseQuality) {
				QualitySettings.DecreaseLevel (true);
			}
			if (textMesh) {
				textMesh.text = QualitySettings.GetQualityLevel().ToString ();
			}
			if (GetComponent<AudioSource> ()) {
				GetComponent<AudioSource> ().Play ();
			}
		}
}
