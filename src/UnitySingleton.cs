using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The first instance of each subclass is kept across scene loads; a later one destroys its object.
/// </summary>
public class UnitySingleton : MonoBehaviour {

	static Dictionary<System.Type, UnitySingleton> instances = new Dictionary<System.Type, UnitySingleton>();

	protected virtual void Awake () {
		UnitySingleton instance;
		if (instances.TryGetValue(GetType(), out instance) && instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instances[GetType()] = this;
		DontDestroyOnLoad(gameObject);
	}
}
