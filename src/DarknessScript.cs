/*
 * On start, gives the assigned material to every SpriteRenderer under this object's root, this
 * object included.
 */
using UnityEngine;

public class DarknessScript : MonoBehaviour {

    public Material material;
	// Use this for initialization
	void Start () {
		SpriteRenderer[] childSprites = this.transform.root.GetComponentsInChildren<SpriteRenderer>();
		SetMaterial(material, childSprites);
	}

	private void SetMaterial(Material material, SpriteRenderer[] renderers) {
		foreach(SpriteRenderer t in renderers) {
			t.material = material;
		}
	}
}
