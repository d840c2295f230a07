using UnityEngine;

/// <summary>
/// This has no members and does nothing when attached.
/// </summary>
public class GoosEnterLevelScript : MonoBehaviour {


}
