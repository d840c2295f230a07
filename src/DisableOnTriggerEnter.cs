using UnityEngine;

public class DisableOnTriggerEnter : MonoBehaviour {
	public GameObject objectToDisable;
	/// <summary>
	/// True enables the target, false disables it.
	/// </summary>
	public bool value; //Depends on whether you want to disable or enable the targeted gameObject
	void OnTriggerEnter2D(Collider2D other)
	{
		// Reacts only to colliders tagged MenuButton.
		if (other.tag == "MenuButton") 
		{
			objectToDisable.SetActive(value);
		}
	}
}
